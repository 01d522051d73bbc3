/*
 * Every frame, including in edit mode, places the line renderer's points at even parameter steps
 * along the Bézier curve, optionally forcing them to this object's z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererFollowBezier : MonoBehaviour
{
    [SerializeField]
    protected LineRenderer m_Line;

    [SerializeField]
    protected BezierCurve m_Curve;

    [SerializeField]
    protected bool m_PreserveZet = true;

    void Update()
    {
        if(m_Line == null || m_Curve == null || m_Line.positionCount < 2)
            return;

        Vector3 zet = Vector3.zero;

        if(m_PreserveZet)
            zet = transform.position;

        for(int i = 0; i < m_Line.positionCount; ++i)
        {
            // Five positions give t = 0, 0.25, 0.5, 0.75 and 1; the early return for fewer than 2
            // points keeps this divisor nonzero.
            float t = i / (m_Line.positionCount - 1f);
            Vector3 point = m_Curve.GetPoint(t);

            if(m_PreserveZet)
                point.z = zet.z;

            m_Line.SetPosition(i, point);
        }
    }
}
