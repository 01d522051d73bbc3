/*
 * Draws the neck as a smooth curve through the control transforms on every LateUpdate, also in
 * edit mode, and then lets the head re-align itself. Rebuild samples a tension/bias Hermite curve
 * over each run of four consecutive control points, flattens every point to one z, and hands the
 * result to the LineRenderer. GetPreEndPosition evaluates the curve halfway along the last
 * segment.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnakeDragonLine : AdvancedMonoBehaviour
{
    [SerializeField]
    public float m_Tension;

    [SerializeField]
    public float m_Bias;

    [SerializeField]
    public int m_HermitePointsCount;

    [SerializeField]
    public Transform[] m_Transforms;

    [SerializeField]
    protected float m_Zet;

    [SerializeField]
    public LineRenderer m_LineRenderer;

    [SerializeField]
    protected SnakeDragonNeckPosition m_Head;

    protected Vector3[] m_Result = new Vector3[0];
    protected Vector3[] m_Input = new Vector3[0];

    //-------------------------------------------
    public void Rebuild()
    {
        if (m_Transforms.Length != m_Input.Length)
        {
            m_Input = new Vector3[m_Transforms.Length];    
        }

        for (int i = 0; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        // Each of the Length − 3 segments contributes m_HermitePointsCount samples, plus one end
        // point. For example, 6 transforms with 4 samples each give 1 + 4 × 3 = 13 points. At
        // least four transforms are needed.
        int size = 1 + m_HermitePointsCount * (m_Input.Length - 3);
        if (size != m_Result.Length)
        {
            m_Result = new Vector3[size];
        }

        // All points share the first control point's z plus m_Zet.
        float z = m_Input[0].z + m_Zet;

        int resIndex = 0;
        for (int i = 0; i < m_Input.Length - 3; ++i)
        {
            float step = 1f / (float)m_HermitePointsCount;
            for (int j = 0; j < m_HermitePointsCount; ++j)
            {
                float u = (float)j * step;
                // u runs from 0 up to 1 − step and never reaches 1, so the last segment's end is
                // supplied separately below as the second-to-last control point.
                m_Result[resIndex].x = Geometry.Hermite(m_Input[i].x, m_Input[i + 1].x, m_Input[i + 2].x, m_Input[i + 3].x, u, m_Tension, m_Bias);
                m_Result[resIndex].y = Geometry.Hermite(m_Input[i].y, m_Input[i + 1].y, m_Input[i + 2].y, m_Input[i + 3].y, u, m_Tension, m_Bias);
                m_Result[resIndex].z = z;
                resIndex++;
            }
        }

        m_Result[resIndex] = m_Input[m_Input.Length - 2];
        m_Result[resIndex].z = z;

        // World space is required because the points are taken from world positions.
        m_LineRenderer.useWorldSpace = true;
        m_LineRenderer.SetPositions(m_Result);
        m_LineRenderer.positionCount = m_Result.Length;

        // The head is realigned after the curve, so its pass transform follows this frame's neck
        // position.
        if (m_Head != null)
        {
            m_Head.Rebuild();
        }
    }

    //-------------------------------------------
    protected void LateUpdate()
    {
        Rebuild();
    }

    //-------------------------------------------
    public Vector3 GetPreEndPosition()
    {
        if (m_Transforms.Length != m_Input.Length)
        {
            m_Input = new Vector3[m_Transforms.Length];
        }

        Vector3 pos = transform.position;

        // Uses the same start index as Rebuild's last segment, and refreshes only the inputs from
        // that index onward before evaluating at u = 0.5.
        int preEndIndex = m_Input.Length - 4;

        for (int i = preEndIndex; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        float u = 0.5f;

        return Geometry.Hermite3D(m_Input, preEndIndex, u, m_Tension, m_Bias);
    }
}
