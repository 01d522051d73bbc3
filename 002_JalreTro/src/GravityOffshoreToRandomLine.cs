/*
 * Replaces the ray search with a fixed answer. Both input points are ignored, the result is always
 * m_DestinationCollider plus m_Capsule.GetRandomPoint(), and the method always returns true.
 */
using UnityEngine;

public class GravityOffshoreToRandomLine : GravityOffshore
{
    [SerializeField] protected Collider2D m_DestinationCollider;
    [SerializeField] protected PhysicsCapsule m_Capsule;

    public override bool GetOffshorePosition(Vector2 offshorePosition, Vector2 offshorePosition2, ref Vector2 finalPosition, ref Collider2D finalCollider)
    {
        finalCollider = m_DestinationCollider;
        finalPosition = m_Capsule.GetRandomPoint();

        return true;
    }
}
