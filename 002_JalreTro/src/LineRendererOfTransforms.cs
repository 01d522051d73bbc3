/*
 * Draws the LineRenderer on this object through the world positions of m_Points, in order,
 * refreshed every LateUpdate after the points have moved.
 */
using UnityEngine;

public class LineRendererOfTransforms : MonoBehaviour
{
    [SerializeField]
    public Transform[] m_Points = new Transform[0];

    protected Vector3[] m_Positions = new Vector3[0];

    protected void LateUpdate()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        if (line == null)
        {
            return;
        }

        if (m_Positions.Length != m_Points.Length)
        {
            m_Positions = new Vector3[m_Points.Length];
        }
        for (int i = 0; i < m_Points.Length; i++)
        {
            m_Positions[i] = m_Points[i].position;
        }

        line.useWorldSpace = true;
        line.positionCount = m_Positions.Length;
        line.SetPositions(m_Positions);
    }
}
