/*
 * Drives horse animations through Animator bools. It clears the previous bool and then sets the
 * new one, and Idle is the state with no bool set.
 */
using UnityEngine;

public class HorseAnimator : CharacterAnimator
{
	protected override void Init()
	{
		SetMainAnimation("Idle");
	}


	public override void SetMainAnimation(string animation)
	{
		// An empty name is ignored entirely, and the last name stays unchanged.
		if (animation != string.Empty)
		{
			// While inactive, the Animator is left untouched but the name is still recorded, so
			// the next call clears the right bool.
			if (isActiveAndEnabled)
			{
				StopLastAnimation();

				switch (animation)
				{
					case "Idle":
						break;
					case "Dancing":
						int index = Random.Range(0, 1);
						m_Animator.SetInteger("DanceIndex", index);
						m_Animator.SetBool(animation, true);
						break;
					case "Lay2":
					case "Lay":
					case "Fly":
					case "IdleStatic":
						m_Animator.SetBool(animation, true);
						break;
					default:
						break;
				}
			}
			m_LastAnimationName = animation;
		}
	}

	protected virtual void StopLastAnimation()
	{
		// Idle and empty have no bool, so nothing needs clearing for them.
		if (m_LastAnimationName != "Idle" && m_LastAnimationName != string.Empty)
		{
			m_Animator.SetBool(m_LastAnimationName, false);
		}
	}

	public override void ResetState()
	{
		StopLastAnimation();
		base.ResetState();
	}



}
