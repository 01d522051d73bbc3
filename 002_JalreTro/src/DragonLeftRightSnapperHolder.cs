/*
 * Holder that sets a part's flip before snapping, on both the normal and silent paths. Right flips
 * the part's FlipObjectDragger, Left unflips it, and any other direction leaves it as it is.
 */
using UnityEngine;

public class DragonLeftRightSnapperHolder : SnapperHolderAnimation
{
	[SerializeField]
	protected HorseSnapDirection m_Direction;

	public HorseSnapDirection GetDirection()
	{
		return m_Direction;
	}

	public override void Snap(Snapper snapper)
	{
		Flip(snapper);
		base.Snap(snapper);
	}

	protected override void SnapSilent(Snapper snapper)
	{
		Flip(snapper);
		base.SnapSilent(snapper);
	}

	protected void Flip(Snapper snapper)
	{
		if (m_Direction == HorseSnapDirection.Right)
		{
			snapper.GetParentObject().Run(delegate(FlipObjectDragger d)
			{
				d.SetFlip(true);
			});
		}
		else if (m_Direction == HorseSnapDirection.Left)
		{
			snapper.GetParentObject().Run(delegate(FlipObjectDragger d)
			{
				d.SetFlip(false);
			});
		}
	}
}
