/*
 * On while the body carries a two-handed item; the character plays "BothHands" and cannot be snapped.
 */
using UnityEngine;

public class BothHandsDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "BothHands" : null;
    }
}
