/*
 * Keeps two atoms' 2D distance between m_Min and m_Max times scale, moving each atom by a share of
 * the excess set by m_Tensile.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class VerletMinMaxDistanceConstrain : VerletDistanceConstrain
{
    [SerializeField]
    protected float m_Min;
    [SerializeField]
    protected float m_Max;

    public override void FixedProcess(float scale)
    {
        Vector2 delta = m_A.Position - m_B.Position;
        float distance = delta.magnitude;
        if (distance < m_Min * scale || distance > m_Max  * scale)
        {
            // Signed excess past the broken bound: with max 2, scale 1, distance 3 and tensile
            // 0.5, each atom moves 0.5 toward the other.
            float dist = distance - m_Max * scale;
            if (distance < m_Min * scale)
            {
                dist = distance - m_Min * scale;
            }

            delta *= dist * m_Tensile / distance;
            m_A.Position -= delta;
            m_B.Position += delta;
        }
    }
}
