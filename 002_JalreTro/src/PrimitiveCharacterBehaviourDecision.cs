/*
 * Decision set of a simple creature: the primitive central decision, the snapped flag, busy hands
 * and the mouth and emotion blocks.
 */
using UnityEngine;

public class PrimitiveCharacterBehaviourDecision : BehaviourDecisionBase
{
    public PrimitiveCharacterBehaviourDecision()
    {
        Add(new PrimitiveCentralBehaviourDecisionType());
        Add(new SnappedDecisionType());
        Add(new LeftHandDecisionType());
        Add(new RightHandDecisionType());
        Add(new EmoteDecisionType());
        Add(new DrinkDecisionType());
        Add(new EatDecisionType());
    }
}
