/*
 * Editor button that reports its serialized house view type as an int.
 */
using UnityEngine;

public class DragonHouseViewButton : CompositorViewButton
{
	[SerializeField]
	protected DragonHouseViewType m_Type;

	public override int GetViewType()
	{
		return (int)m_Type;
	}
}
