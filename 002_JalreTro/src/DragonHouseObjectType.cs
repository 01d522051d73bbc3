/*
 * Tags a house part with its serialized view type; Colorify reads it to choose the part's colour.
 */
using UnityEngine;

public class DragonHouseObjectType : AdvancedMonoBehaviour
{
	[SerializeField]
	protected DragonHouseViewType m_Type;

	public DragonHouseViewType GetObjectType()
	{
		return m_Type;
	}
}
