/*
 * Each LateUpdate, puts the mouth at the curve end, sets its x scale to the line's end width times
 * m_ScaleFactor, and turns it to match the segment from points[2] to points[3].
 */
using UnityEngine;

public class WormMouthWidth : MonoBehaviour
{
    [SerializeField]
    protected LineRenderer m_Line;

    [SerializeField]
    protected BezierCurve m_Curve;

    [SerializeField]
    protected Transform m_Mouth;

    [SerializeField]
    protected float m_ScaleFactor = 1;

    void LateUpdate()
    {
        transform.position = m_Curve.GetPoint(1f);

        Vector3 local = m_Mouth.localScale;

        local.x = m_Line.widthCurve.Evaluate(1f) * m_ScaleFactor;

        m_Mouth.localScale = local;

        Vector3 grad = m_Curve.points[3] - m_Curve.points[2];

        float angle = Vector2.SignedAngle(Vector2.left, grad);

        m_Mouth.localEulerAngles = new Vector3(0f, 0f, angle - 90f);
    }
}
