/*
 * Keeps particle emission on while at least one caller key is registered, so several sources can
 * share it; a duplicate key counts once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Система партиклов - включена, пока её включил хотя бы один источник
/// </summary>
public class JellyMonsterParticles : InteractableObject
{
	protected HashSet<int> m_Enabled = new HashSet<int>();
	[SerializeField] protected ParticleSystem m_Particles;

	public void Active(int h, bool a, float emition = 0.5f)
	{
		bool lastActive = a;
		if (a)
		{
			m_Enabled.Add(h);
		}
		else
		{
			m_Enabled.Remove(h);
		}

		a = m_Enabled.Count > 0;
		m_Particles.EnableEmission(a);
		// Only enabling calls set the rate, so removing one key leaves the rate of the last
		// enabler.
		if (lastActive)
		{
			m_Particles.EmitionRateOverTime(emition);
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		m_Enabled.Clear();
		Active(0, false);
	}
}
