/*
 * View button that reports its serialized dragon view type as an integer.
 */
using UnityEngine;

public class DragonViewButton : CompositorViewButton
{
	[SerializeField]
	protected DragonViewType m_Type;

	public override int GetViewType()
	{
		return (int)m_Type;
	}
}
