/*
 * Saddle holder on a horse. Snapping a rider turns the horse's on-saddle flag on, which makes its
 * idle "Dancing", and releasing turns it off. Effects add a delayed smile.
 */
using UnityEngine;

public class HorseSHA : SnapperHolderAnimation
{
	protected CharacterBase m_Horse;

	public override void Snap(Snapper snapper)
	{
		base.Snap(snapper);
		m_Horse.Run<HorseBehaviourDecision>(d =>
		{
			d.Get<CharacterOnSedleType>().SetOn(true);
		});
	}

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		m_Horse.Run<HorseBehaviourDecision>(d =>
		{
			d.Get<CharacterOnSedleType>().SetOn(true);
		});
	}

	protected override void Awake()
	{
		base.Awake();
		// The horse is the nearest CharacterBase in the parents, found once at Awake.
		m_Horse = GetComponentInParent<CharacterBase>();
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		//Horse flip fix
		Vector3 scale = snapper.transform.localScale;
		// The rider may inherit a negative x scale from a mirrored horse, so its x is made
		// positive after release.
		snapper.transform.localScale = new Vector3(Mathf.Abs(scale.x), scale.y, scale.z);
		m_Horse.Run<HorseBehaviourDecision>(d =>
		{
			d.Get<CharacterOnSedleType>().SetOn(false);
		});
	}

	public override void PlayEffects(Snapper snapper)
	{
		base.PlayEffects(snapper);
		m_Horse.Run<CharacterEmotions>(c =>
		{
			c.PlayExpressionDelayed(ExpressionType.Smile, 0.3f);
		});
	}
}
