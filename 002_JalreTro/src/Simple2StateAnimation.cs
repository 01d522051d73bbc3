/*
 * A two-state object that plays the matching animation on each state change and registers OnFinish
 * as the animation's end method.
 */
using UnityEngine;

public class Simple2StateAnimation : Simple2StatesObject
{
	[SerializeField] protected OptiTwoStateAnimationController m_Animation;

	protected override void SetOn (bool on, bool silent)
	{
		base.SetOn (on, silent);
		if (m_Animation != null)
		{
			m_Animation.Play (on, silent);
			m_Animation.SetAnimationEndMethod (OnFinish);
		}
	}

	protected virtual void OnFinish(bool on)
	{
		
	}
}
