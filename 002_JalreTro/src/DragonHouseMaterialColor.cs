/*
 * Reports its serialized house view type as an int, the object type used for compositor colouring.
 */
using UnityEngine;

public class DragonHouseMaterialColor : CompositorMaterialColor
{
	[SerializeField]
	protected DragonHouseViewType m_Type;

	public override int GetGetObjectType()
	{
		return (int)m_Type;
	}
}
