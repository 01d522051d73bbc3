/*
 * Every frame, including in edit mode, rebuilds the line's width curve as a peak of m_MaxValue at
 * m_Factor that falls to m_MinValue at m_Offset on either side. SetFactor moves the peak, and any
 * curve set in the inspector is overwritten.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererSetWidth : MonoBehaviour
{
    [SerializeField]
    protected LineRenderer m_Line;

    [SerializeField]
    protected AnimationCurve m_Curve;

    [SerializeField]
    protected float m_MaxValue = 0.75f;

    [SerializeField]
    protected float m_MinValue = 0.5f;

    [SerializeField]
    protected float m_Offset = 0.15f;

    [SerializeField, Range(-0.15f, 1.15f)]
    protected float m_Factor = 0f;

    public void SetFactor(float f)
    {
        m_Factor = f;
    }

    void Update()
    {
        if(m_Line == null)
            return;

        m_Curve = new AnimationCurve();

        // The keys at 0 and 1 are added only when the flank keys fall inside the line; for factor
        // 0.5 and offset 0.15 the keys are 0, 0.35, 0.5, 0.65 and 1.
        if(m_Factor - m_Offset > 0f)
            m_Curve.AddKey(new Keyframe(0, m_MinValue, 0f, 0f));

        if(m_Factor > 0f)
            m_Curve.AddKey(new Keyframe(m_Factor - m_Offset, m_MinValue, 0f, 0f));

        m_Curve.AddKey(new Keyframe(m_Factor, m_MaxValue, 0f, 0f));

        if(m_Factor < 1f)
            m_Curve.AddKey(new Keyframe(m_Factor + m_Offset, m_MinValue, 0f, 0f));

        if(m_Factor + m_Offset < 1f)
            m_Curve.AddKey(new Keyframe(1f, m_MinValue, 0f, 0f));

        m_Line.widthCurve = m_Curve;
    }
}
