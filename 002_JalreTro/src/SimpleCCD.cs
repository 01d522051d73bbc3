/*
 * 2D inverse kinematics by cyclic coordinate descent. m_Bones run from the root to the last joint
 * and m_Tip is the end of the chain. Process turns each joint about z, from the last to the root,
 * so that the tip points at m_Target, and repeats until the tip is within m_Tolerance or
 * m_Iterations passes are done.
 */
using UnityEngine;

public class SimpleCCD : MonoBehaviour
{
    [SerializeField] protected Transform[] m_Bones;
    [SerializeField] protected Transform m_Tip;
    [SerializeField] protected Transform m_Target;
    [SerializeField] protected int m_Iterations = 10;
    [SerializeField] protected float m_Tolerance = 0.01f;

    public void Process()
    {
        if (m_Bones == null || m_Tip == null || m_Target == null)
            return;

        Vector2 target = m_Target.position;
        for (int it = 0; it < m_Iterations; it++)
        {
            for (int i = m_Bones.Length - 1; i >= 0; i--)
            {
                Vector2 joint = m_Bones[i].position;
                Vector2 toTip = (Vector2)m_Tip.position - joint;
                Vector2 toTarget = target - joint;
                // Signed angle from the tip direction to the target direction, in degrees.
                float angle = (Mathf.Atan2(toTarget.y, toTarget.x) - Mathf.Atan2(toTip.y, toTip.x)) * Mathf.Rad2Deg;
                m_Bones[i].rotation = Quaternion.Euler(0, 0, angle) * m_Bones[i].rotation;
            }

            if (Vector2.Distance(m_Tip.position, target) < m_Tolerance)
                break;
        }
    }
}
