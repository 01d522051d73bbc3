/*
 * Builds the horse decision set by swapping the central decision type for the horse version and
 * adding the saddle flag.
 */
using UnityEngine;

public class HorseBehaviourDecision : PrimitiveCharacterBehaviourDecision
{
	public HorseBehaviourDecision()
	{
		Remove<PrimitiveCentralBehaviourDecisionType>();
		Add(new HorseCentralBehaviourDecisionType());
		Add(new CharacterOnSedleType());
	}
}
