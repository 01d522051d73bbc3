/*
 * Baby decision set that adds the baby's left-hand decision.
 */
using UnityEngine;


public class BabyBehaviourDecision : PrimitiveCharacterBehaviourDecision
{
    public BabyBehaviourDecision() : base()
    {
        Add(new BabyLeftHandDecisionType());
    }
}
