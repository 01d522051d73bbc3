/*
 * On while the character aims a bow with an arrow in the other hand. It plays "BowShotRight" with
 * the bow in the right hand and "BowShotLeft" with the bow in the left (direction true); the
 * clip's keyframe releases the arrow and switches this off.
 */
using UnityEngine;

public class BowSpearDecisionType : BoolDecisionType
{
    protected bool m_Direction;

    public void SetOn(bool e, bool direction)
    {
        m_Direction = direction;
        SetOn(e);
    }

    public override string GetAnimation()
    {
        if (!m_On)
            return null;
        return m_Direction ? "BowShotLeft" : "BowShotRight";
    }
}
