/*
 * Type tag with no members; DirtBodyEffect<SmellParticlesController> finds it among children for
 * DirtLeaves spots.
 */
using UnityEngine;

public class SmellParticlesController : ParticlesController 
{
}
