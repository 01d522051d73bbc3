/*
 * Type tag with no members; DirtBodyEffect<Cream1Controller> finds it among children to drive
 * Cream spot particles.
 */
using UnityEngine;

public class Cream1Controller : ParticlesController 
{

}
