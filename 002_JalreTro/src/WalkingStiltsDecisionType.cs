/*
 * On while the character walks on stilts; it plays "WalkingStilts" and cannot be snapped.
 */
using UnityEngine;

public class WalkingStiltsDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "WalkingStilts" : null;
    }
}
