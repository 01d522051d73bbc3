/*
 * Defines a zoom zone along the segment from A to B. GetFactor gives 1 within m_MinDistance of the
 * segment and falls linearly to 0 at m_MaxDistance. GetSize is the extra orthographic size this
 * zone adds at full strength.
 */
using UnityEngine;

public class CameraZoomerEntity : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_A;
    [SerializeField]
    protected Transform m_B;
    [SerializeField]
    protected float m_MinDistance;
    [SerializeField]
    protected float m_MaxDistance;
    [SerializeField]
    protected float m_ZoomSize;

    protected Vector2 m_PositionA;
    protected Vector2 m_PositionB;

    protected void Awake()
    {
        // Endpoints are read once in Awake, so moving A or B afterwards changes only the gizmo and
        // not the factor.
        m_PositionA = m_A.position;
        m_PositionB = m_B.position;
    }

    public float GetFactor(Vector2 position)
    {
        var dist = Geometry.PointDistanceToSegment(m_PositionA, m_PositionB, position).Distance;

        var delta = m_MaxDistance - m_MinDistance;

        dist -= m_MinDistance;

        // Example: min 1, max 3 and distance 2 give (2 - 1) / 2 = 0.5, so the factor is 0.5. A
        // distance of 1 or less gives 1, and 3 or more gives 0.
        dist = 1f - Mathf.Clamp(dist / delta, 0, 1);

        return dist;
    }

    public float GetSize()
    {
        return m_ZoomSize;
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(m_A.position, m_B.position);
    }
}
