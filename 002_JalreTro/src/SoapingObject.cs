/*
 * A soap tool that targets BubblesEffect components and exposes one configured PutosSpriteType.
 */
using UnityEngine;

public class SoapingObject : LoopSoundWhileDraggingWithInteractionTargets
{
	[SerializeField] protected PutosSpriteType m_SoapingType;

	protected override void Awake ()
	{
		SetType (typeof(BubblesEffect));
	}

	public PutosSpriteType GetSoapingType()
	{
		return m_SoapingType;
	}
}
