/*
 * On while the character juggles; it plays "JugglingBalls" and cannot be snapped.
 */
using UnityEngine;

public class JugglingBallsDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "JugglingBalls" : null;
    }
}
