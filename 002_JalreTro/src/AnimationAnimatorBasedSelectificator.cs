/*
 * Adds a PrimitiveCharacterAnimator to the Animation-based switch and resets it to its normal
 * animation on both transitions.
 */
using UnityEngine;

public class AnimationAnimatorBasedSelectificator : AnimationBasedSelectificator
{
	[SerializeField] protected PrimitiveCharacterAnimator m_Animator;
	
	public override void SetGame ()
	{
		base.SetGame();
		m_Animator.SetMainAnimation(m_Animator.GetNormalAnimation());
	}
	
	public override void SetGui ()
	{
		// Here the animator is reset before the base stops the Animation components; in SetGame it
		// is reset after they start.
		m_Animator.SetMainAnimation(m_Animator.GetNormalAnimation());
		base.SetGui();
	}
}
