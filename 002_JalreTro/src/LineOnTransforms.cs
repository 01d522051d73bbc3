/*
 * Builds a chain of Hermite segments through m_Transforms and writes it to a LineRenderer in world
 * space every LateUpdate, also in edit mode. Each window of four consecutive inputs yields one
 * segment, so n transforms give n - 3 segments, and a closing point is pinned to the
 * second-to-last transform. Z can follow the curve, be interpolated linearly per segment, or step
 * evenly from the first transform to the last. GetPreEndPosition evaluates the final segment at
 * its middle, which LineEndRotator uses to aim the line's end.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class LineOnTransforms : AdvancedMonoBehaviour
{
    [SerializeField]
    public float m_Tension, m_Bias;
    [SerializeField]
    public int m_HermitePointsCount;
    /// <summary>
    /// Sample counts per segment index; segments past the end of this array fall back to
    /// m_HermitePointsCount.
    /// </summary>
    [SerializeField]
    protected int[] m_HermitePointsIndividualCount;
    [SerializeField]
    public Transform[] m_Transforms;
    [SerializeField]
    protected bool m_SegmentedZet;
    [SerializeField]
    protected bool m_SegmentedFromFirstToLast;
    protected Vector3[] m_Result = new Vector3[0];
    protected Vector3[] m_Input = new Vector3[0];
    [SerializeField]
    public LineRenderer m_LineRenderer;

    public virtual void Rebuild()
    {
        if (m_HermitePointsIndividualCount == null)
        {
            m_HermitePointsIndividualCount = new int[0];
        }

        if (m_Transforms.Length != m_Input.Length)
            m_Input = new Vector3[m_Transforms.Length];

        for (int i = 0; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        // Starts at one for the closing point: six transforms give three segments, and with
        // individual counts {4} and a default of 10 that is 1 + 4 + 10 + 10 = 25 positions.
        int resultCount = 1;
        for (int i = 0; i < m_Input.Length - 3; i++)
        {
            if (i < m_HermitePointsIndividualCount.Length)
            {
                resultCount += m_HermitePointsIndividualCount[i];
            }
            else
            {
                resultCount += m_HermitePointsCount;
            }
                
        }

        // Buffers are reallocated only when their size changes, so a line of steady shape
        // allocates nothing per frame.
        if (resultCount != m_Result.Length)
            m_Result = new Vector3[resultCount];

        float segment = 0;
        // Even z step per segment: first z 0, last z 6 and six transforms give (6 - 0) / 3 = 2.
        if (m_SegmentedZet && m_SegmentedFromFirstToLast)
        {
            segment = (m_Input[m_Input.Length - 1].z - m_Input[0].z) / (m_Input.Length - 3);
        }

        // Holds the current segment's z for the first-to-last mode and is advanced once per
        // segment, after that segment's samples.
        float stepRes = m_Input[0].z;
        int last = 0;
        for (int i = 0; i < m_Input.Length - 3; i++)
        {
            int p;

            if (i < m_HermitePointsIndividualCount.Length)
            {
                p = m_HermitePointsIndividualCount[i];
            }
            else
            {
                p = m_HermitePointsCount;
            }

            // t runs from 0 to (p - 1) / p and never reaches 1; a count of zero adds no samples
            // for that segment.
            float invHPC = 1.0f / p;
            for (int j = 0; j < p; j++)
            {
                float t = j * invHPC;
                m_Result[last].x = Geometry.Hermite(m_Input[i].x, m_Input[i + 1].x, m_Input[i + 2].x, m_Input[i + 3].x, t, m_Tension, m_Bias);
                m_Result[last].y = Geometry.Hermite(m_Input[i].y, m_Input[i + 1].y, m_Input[i + 2].y, m_Input[i + 3].y, t, m_Tension, m_Bias);
                if (m_SegmentedZet)
                {
                    if (m_SegmentedFromFirstToLast)
                    {
                        m_Result[last].z = stepRes;
                    }
                    else
                    {
                        // Linear z between the first two inputs of the window.
                        m_Result[last].z = (1 - t) * m_Input[i].z + t * m_Input[i + 1].z;
                    }
                }
                else
                {
                    m_Result[last].z = Geometry.Hermite(m_Input[i].z, m_Input[i + 1].z, m_Input[i + 2].z, m_Input[i + 3].z, t, m_Tension, m_Bias);
                }

                last++;
            }

            stepRes += segment;
        }

        // Closing point set to the second-to-last transform.
        m_Result[last] = m_Input[m_Input.Length - 2];

        m_LineRenderer.useWorldSpace = true;
        m_LineRenderer.SetPositions(m_Result);
        m_LineRenderer.positionCount = m_Result.Length;
    }

    protected void LateUpdate()
    {
        Rebuild();
    }

    public Vector3 GetPreEndPosition()
    {
        if (m_Transforms.Length != m_Input.Length)
            m_Input = new Vector3[m_Transforms.Length];

        // Refreshes only the last four inputs, which the final segment reads, and evaluates that
        // segment at t = 0.5.
        int start = m_Input.Length - 4;
        for (int i = start; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        float last = 0.5f;
        return Geometry.Hermite3D(m_Input, start, last, m_Tension, m_Bias);
    }
}
