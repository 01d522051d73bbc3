/*
 * After release, a body more than 0.9 units from its target tweens there with the Skrydis
 * animation. It switches to Idle once within range or on finalization.
 */
using UnityEngine;

public class PapugaGravityPlacementModel : StandardGravityPlacementModel
{
	protected float m_Time;

	protected bool m_FinalizedAnimation;

	public override void Construct()
	{
		base.Construct();

		if (!InRange())
		{
			DynamicPosition dp = m_Parent.GetComponent<DynamicPosition>();

			// Tween time grows with distance: 4 units away gives 4 / 2 + 0.15 = 2.15 seconds.
			m_Time = Vector2.Distance(GetTransform().position, m_Position) / 2f + 0.15f;
			TweenAdaptive.Begin(GetTransform()).Position(m_Position, m_Time, dp).Go();

			Run((PrimitiveCharacterAnimator a) =>
			{
				a.SetMainAnimation("Skrydis");
			});
		}
		else
			m_FinalizedAnimation = true;
	}

	public override void FixedUpdate()
	{
		if (!m_FinalizedAnimation)
		{
			if (InRange())
			{
				// The flag makes the Idle switch happen only once per placement.
				m_FinalizedAnimation = true;

				Run((PrimitiveCharacterAnimator a) =>
				{
					a.SetMainAnimation("Idle");
				});
			}
		}

		base.FixedUpdate();
	}

	protected override void Finalization()
	{
		base.Finalization();

		Run((PrimitiveCharacterAnimator a) =>
		{
			a.SetMainAnimation("Idle");
		});
	}

	protected bool InRange()
	{
		return Vector2.Distance(GetTransform().position, m_Position) < 0.9f;
	}
}
