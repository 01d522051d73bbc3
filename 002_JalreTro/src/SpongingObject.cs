/*
 * A sponge tool that targets BubblesEffect components and exposes an array of configured
 * PutosSpriteType values.
 */
using UnityEngine;

public class SpongingObject : LoopSoundWhileDraggingWithInteractionTargets
{
	[SerializeField] protected PutosSpriteType[] m_SoapingType;

	protected override void Awake ()
	{
		SetType (typeof(BubblesEffect));
	}

	public PutosSpriteType[] GetSpongingTypes()
	{
		return m_SoapingType;
	}
}
