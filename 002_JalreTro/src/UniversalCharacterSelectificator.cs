/*
 * Combines the character menu-pose rules with extra legacy Animation components. In the menu pose
 * it sets "Idle" unless a special behaviour or a DynamicObject parent blocks it, disables
 * OptiCharacterAnimator children, runs the shared steps and stops m_Animations. In play it
 * restarts the animations, re-enables the animators and runs the shared play steps, and ResetState
 * restarts only the animations.
 */
using UnityEngine;

public class UniversalCharacterSelectificator : SelificatorBase
{
	[SerializeField] protected Animation[] m_Animations;

	public override void SetGui ()
	{
		this.Run<CharacterAnimator>(a =>
			{
				this.Run<BehaviourDecisionBase>(d =>
					{
						// Any active decision of these five types keeps the current main animation
						// and skips the parent check below.
						if (d.Get<BothHandsDecisionType>() != null && d.Get<BothHandsDecisionType>().IsOn())
						{
							return;
						}

						if (d.Get<WalkingStiltsDecisionType>() != null && d.Get<WalkingStiltsDecisionType>().IsOn())
						{
							return;
						}
				
						if (d.Get<FakirDecisionType>() != null && d.Get<FakirDecisionType>().IsOn())
						{
							return;
						}
				
						if (d.Get<JugglingBallsDecisionType>() != null && d.Get<JugglingBallsDecisionType>().IsOn())
						{
							return;
						}
				
						if (d.Get<InstrumentDecisionType>() != null && d.Get<InstrumentDecisionType>().IsOn())
						{
							return;
						}

						// The nearest ObjectBase from the parent upward decides: a DynamicObject
						// there leaves the animation unchanged.
						Transform parent = a.transform.parent;

						if (parent != null)
						{
							ObjectBase objectBase = parent.GetComponentInParent<ObjectBase>();

							if (objectBase is DynamicObject)
							{
								return;
							}
						}

						a.SetMainAnimation("Idle");
					});
            });

		this.RunChilds<OptiCharacterAnimator>(c =>
		{
			c.EnableBySelector(false);
		});
		
		SetGuiUniversal();
		
		// Animations stop only after the shared menu steps have run.
		Animate(false);
	}

	public override void SetGame ()
	{
		// The order mirrors SetGui: animations start first, then animators, then the shared play
		// steps.
		Animate(true);
		
		this.RunChilds<OptiCharacterAnimator>(c =>
		{
			c.EnableBySelector(true);
		});
		
		SetGameUniversal();
    }
	
	public override void ResetState ()
	{
		// Leaves OptiCharacterAnimator children as they were; only the extra animations are
		// restarted.
		base.ResetState();
		
		Animate(true);
	}
	
	/// <summary>
	/// m_Animations must be assigned; nothing here creates it when null.
	/// </summary>
	protected void Animate (bool e)
	{
		foreach (var i in m_Animations)
		{
			if (e)
			{
				i.playAutomatically = true;
				i.Play();
			}
			else
			{
				i.Stop();
				i.playAutomatically = false;
			}
		}
	}
}
