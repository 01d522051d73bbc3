/*
 * Every frame, stretches a two-point line renderer between the world positions of the start and
 * end transforms, reusing one array.
 */
using UnityEngine;

public class CatapultRope : MonoBehaviour
{
    [SerializeField]
    protected Transform m_Start;

    [SerializeField]
    protected Transform m_End;

    [SerializeField]
    protected LineRenderer m_Rope;

    private Vector3[] m_Positions = new Vector3[2];

    private void Update()
    {
        m_Positions[0] = m_Start.position;
        m_Positions[1] = m_End.position;
        m_Rope.SetPositions(m_Positions);
    }
}
