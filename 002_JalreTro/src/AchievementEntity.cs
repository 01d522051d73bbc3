/*
 * Wraps one achievement effect for the tracking manager. From a source component it spawns a
 * particle effect and a sound under the parent, and it keeps the particles at the tracked
 * position. On Kill it lets the particles fade out instead of removing them at once.
 */
using UnityEngine;

public class AchievementEntity : TrackingManagerEntityBase
{
	protected AchievementManagerSourceEntity m_Source;
	protected GameObject m_ParticlesGameObject;
	public AchievementEntity(Transform root, Transform parent, float delay, AchievementManagerSourceEntity source)
	{
		m_Source = source;
		Construct(root, parent, delay, m_Source.m_TimeLength);
	}
	protected override void CreateObject()
	{
		m_ParticlesGameObject = ParticleManager.CreateEffect(m_Source.m_VisualEffect, m_Position, null, m_Source.m_TimeLength);
		m_ParticlesGameObject.transform.parent = m_Parent;
		SoundManager.Instance.CreateAudio(m_Source.m_AudioEffect, 0, false, m_Parent);
	}
	protected override void SetPosition(Vector3 position)
	{
		if (m_ParticlesGameObject != null)
		{
			m_ParticlesGameObject.transform.position = m_Position;
		}
	}
	public override void Kill()
	{
		if (m_ParticlesGameObject != null)
		{
            AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(m_ParticlesGameObject.transform, prop => 
			{
				prop.EnableEmission(false);
			});
			// Emission stops but the GameObject stays. Restarting m_Time with an m_Length of 5
			// gives particles already emitted time to finish.
			m_Time = Time.time;
			m_Length = 5;
		}
		else
		{
			base.Kill();
			// With no particles yet, m_Delay is pushed out of reach. Halving float.MaxValue leaves
			// room to add a time to it and stay finite.
			m_Delay = float.MaxValue / 2;
		}
	}
	public GameObject GetGameObject()
	{
		return m_ParticlesGameObject;
	}
}
