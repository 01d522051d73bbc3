/*
 * Puts a character into the menu pose by setting its main animation to "Idle" unless a special
 * behaviour or a DynamicObject parent blocks it, then disables OptiCharacterAnimator children and
 * runs the shared menu steps.
 */
using UnityEngine;

public class CharacterSelectificator : AnimatorBasedSelectificator
{
	public override void SetGui ()
	{
		this.Run<CharacterAnimator>(a =>
		{
			// An active decision of any of these five types returns early, so the current main
			// animation is kept instead of "Idle".
			this.Run<BehaviourDecisionBase>(d =>
			{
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

				// GetComponentInParent starts at the parent itself, so the nearest ObjectBase
				// above the character decides; if it is a DynamicObject, the animation is left as
				// it is.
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

		// base.SetGui is not called, so the unconditional "Idle" of AnimatorBasedSelectificator
		// never runs here.
		this.RunChilds<OptiCharacterAnimator>(c =>
		{
			c.EnableBySelector(false);
		});
		
		SetGuiUniversal();
	}

	public override void SetGame ()
	{
		base.SetGame();
	}
}
