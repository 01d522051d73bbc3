/*
 * On while the character sits in a snapper holder; the body trigger then takes nothing. The
 * holder chooses the pose itself, so switching does not refresh the animation.
 */
using UnityEngine;

public class SnappedDecisionType : BoolDecisionType
{
    public override void SetOn(bool e)
    {
        m_On = e;
    }
}
