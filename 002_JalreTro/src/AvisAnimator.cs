/*
 * Animator variant that starts in Idle and drives the Animator only for dancing, through a "Dance"
 * bool.
 */
using UnityEngine;

public class AvisAnimator : HorseAnimator
{
	protected override void Init()
	{
		SetMainAnimation("Idle");
	}

	public override void SetMainAnimation(string animation)
	{
		if (m_LastAnimationName != animation)
		{
			StopLastAnimation();
			// The stored name is "Dance", so StopLastAnimation later clears the bool that was
			// actually set.
			if (animation == "Dancing")
			{
				animation = "Dance";
				m_Animator.SetBool(animation, true);
			}
			m_LastAnimationName = animation;
		}
	}

}
