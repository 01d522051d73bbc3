/*
 * Central decision of a simple creature (horse, baby, ...): "Idle" whether standing or dragged.
 */
using UnityEngine;

public class PrimitiveCentralBehaviourDecisionType : CentralBehaviourDecisionTypeBase
{
    public override string GetAnimationForIdle()
    {
        return "Idle";
    }

    public override string GetAnimationForDrag()
    {
        return "Idle";
    }
}
