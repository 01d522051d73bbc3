/*
 * Idle choice that turns into "Dancing" whenever the saddle flag is on, and uses the base idle
 * otherwise.
 */
using UnityEngine;

public class HorseCentralBehaviourDecisionType : PrimitiveCentralBehaviourDecisionType
{
	public override string GetAnimationForIdle()
	{
		string s = base.GetAnimationForIdle();
		if (m_Parent.Get<CharacterOnSedleType>().IsOn())
		{
			s = "Dancing";
		}
		return s;
	}

}
