/*
 * Type tag with no members; DirtBodyEffect<BubblesController> finds it among children to drive
 * Putos spot particles.
 */
using UnityEngine;

public class BubblesController : ParticlesController 
{

}
