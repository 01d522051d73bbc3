/*
 * Holder for the whole dragon. It refuses snapping while any real part is present. Template parts
 * are removed when something snaps in and recreated after release.
 */
using UnityEngine;

public class DragonCompositionSH : DragonLeftRightSnapperHolder
{
	[SerializeField]
	protected DragonComposition m_Composition;

	public override void Snap(Snapper snapper)
	{
		m_Composition.DestroyTemplateParts();
		base.Snap(snapper);
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		m_Composition.CreateTemplateParts();
	}

	/// <summary>
	/// Unlike Snap, templates are removed after the base snap here.
	/// </summary>
	public override void FastSnap(Snapper snapper)
	{
		base.FastSnap(snapper);
		m_Composition.DestroyTemplateParts();
	}

	public override bool CanSnap(Snapper snapper)
	{
		if (m_Composition.ContainsNotTemplateParts())
		{
			return false;
		}
		return base.CanSnap(snapper);
	}
}
