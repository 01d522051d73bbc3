/*
 * Hint started by StartHint, either on press when m_ActionDownCatch is set or by outside callers.
 * It stops itself after a timed number of repeats. Press and release only track m_Pressed and do
 * not call the DynamicHint logic, so releasing never stops the hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticHint : DynamicHint
{
    [SerializeField] protected bool m_ActionDownCatch;
    [SerializeField] protected int m_TimesToRepeat = 2;
    protected Coroutine m_TimeCoroutine;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
        if (m_ActionDownCatch)
        {
            StartHint();
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        m_Pressed = false;
    }

    /// <summary>
    /// Unlike DynamicHint, no world check is made here.
    /// </summary>
    public virtual void StartHint()
    {
        if (m_Hint == null)
        {
            Transform center = m_Center;
            if (center == null)
            {
                center = GetParentObject().transform;
            }
            if (center != null)
            {
                m_Hint = HintsManager.Instance.StartHint(m_Destination, center, m_HintPrefab, m_HintKey, 0, m_Scale);
            }
            if (m_Hint != null)
            {
                float l = m_Hint.GetLength();
                // The run time is repeats times the hint length. For example, 2 repeats of a 1.5 s
                // hint stop it after 3 s.
                m_TimeCoroutine = StartCoroutine(DisableHintTimeMethod(m_TimesToRepeat * l));
            }
        }
    }

    protected virtual IEnumerator DisableHintTimeMethod(float time)
    {
        yield return new WaitForSeconds(time);
        m_TimeCoroutine = null;
        StopHint();
    }

    public virtual void StopHint()
    {
        if (m_TimeCoroutine != null)
        {
            StopCoroutine(m_TimeCoroutine);
            m_TimeCoroutine = null;
        }
        if (m_Hint != null)
        {
            m_Hint.Stop();
            m_Hint = null;
        }
    }
}
