/*
 * A single on/off decision of a character and the base of all decision types. It belongs to the
 * BehaviourDecisionBase that added it (m_Parent). Switching it to a new value refreshes the
 * character's animation; an action decision names its animation through GetAnimation while on.
 */
using UnityEngine;

public class BoolDecisionType
{
    protected BehaviourDecisionBase m_Parent;
    protected bool m_On;

    public void SetParent(BehaviourDecisionBase parent)
    {
        m_Parent = parent;
    }

    /// <summary>
    /// This decision, or a copy of it when it belongs to another parent.
    /// </summary>
    public BoolDecisionType OwnedBy(BehaviourDecisionBase parent)
    {
        if (m_Parent == parent)
            return this;
        BoolDecisionType copy = (BoolDecisionType)MemberwiseClone();
        copy.m_Parent = parent;
        return copy;
    }

    public bool IsOn()
    {
        return m_On;
    }

    public virtual void SetOn(bool e)
    {
        if (m_On != e)
        {
            m_On = e;
            m_Parent.RefreshAnimation();
        }
    }

    /// <summary>
    /// Null for plain flags; action decisions return their animation while on.
    /// </summary>
    public virtual string GetAnimation()
    {
        return null;
    }

    public virtual void ResetState()
    {
        m_On = false;
    }
}
