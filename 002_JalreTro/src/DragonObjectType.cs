/*
 * Marks a part with its view type and two flags. Template parts are never counted as real;
 * additional objects are left out of the six-part check and the star count.
 */
using UnityEngine;

public class DragonObjectType : AdvancedMonoBehaviour
{
	[SerializeField]
	protected DragonViewType m_Type;

	[SerializeField]
	protected bool m_TemplatePart;

	[SerializeField]
	protected bool m_AdditionalObject;

	public DragonViewType GetObjectType()
	{
		return m_Type;
	}

	public bool IsTemplatePart()
	{
		return m_TemplatePart;
	}

	public bool IsAdditional()
	{
		return m_AdditionalObject;
	}
}
