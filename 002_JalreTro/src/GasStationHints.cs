/*
 * Shows a timed hint at one of several positions chosen by index. StartHint returns early while a
 * hint exists. Otherwise it places the hint at the stored position, or at the parent object if
 * that slot is null or none was chosen yet, and schedules its end after m_TimesToRepeat times its
 * length.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class GasStationHints : StaticHint
{
    [SerializeField]
    protected Transform[] m_HintsPositions;
    private int m_CurrentCallID = -1;

    public void ShowHint(int id)
    {
        m_CurrentCallID = id;
        StartHint();
    }

    public override void StartHint()
    {
        if (!(m_Hint == null))
        {
            return;
        }
        // Before ShowHint has chosen a position (a tap), the hint goes to the parent object.
        Transform transform = m_CurrentCallID >= 0 ? m_HintsPositions[m_CurrentCallID] : null;
        if (transform == null)
        {
            transform = GetParentObject().transform;
        }
        if (transform != null)
        {
            m_Hint = HintsManager.Instance.StartHint(transform, transform, m_HintPrefab, m_HintKey, 0f, m_Scale);
        }
        if (m_Hint != null)
        {
            float length = m_Hint.GetLength();
            m_TimeCoroutine = StartCoroutine(DisableHintTimeMethod(m_TimesToRepeat * length));
        }
    }
}
