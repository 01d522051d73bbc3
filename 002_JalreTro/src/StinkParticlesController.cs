/*
 * Type tag with no members; DirtBodyEffect<StinkParticlesController> finds it among children to
 * drive Fish spot particles.
 */
using UnityEngine;

public class StinkParticlesController : ParticlesController 
{
}
