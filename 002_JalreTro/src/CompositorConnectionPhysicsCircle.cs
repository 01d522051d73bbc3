/*
 * Shared base type for the holder and snapper trigger circles.
 */
using UnityEngine;

public class CompositorConnectionPhysicsCircle : PhysicsSingleCircle
{
}
