/*
 * Each touch on the pool spawns the configured particle effect at the touch point and plays the
 * pool's sound.
 */
using UnityEngine;

public class WaterPool : InteractableObject
{
	[SerializeField]
	protected ParticleType m_ParticleType;
	[SerializeField]
	protected SoundType m_SoundType;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		ParticleManager.CreateEffect(m_ParticleType, mousePosition, null, 2f);
		SoundManager.Instance.CreateAudio(m_SoundType, 0f, false, transform);
	}
}
