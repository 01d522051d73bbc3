/*
 * Toggling the flag sets its particles and hide candidates. During the animation the candidates
 * have no physics, and when it finishes they become normal or lose their visuals.
 */
using UnityEngine;

public class HiderFlag : ClickAnd2StateAnimation
{
	[SerializeField]
	protected ParticleSystem m_Particles;

	[SerializeField]
	protected HideCandidates m_HideCandidates;

	protected override void OnFinish(bool on)
	{
		RunChilds((PhysicsBody b) =>
		{
			b.Refresh();
		});

		if (on)
			m_HideCandidates.SetState(HideState.Normal);
		else
			m_HideCandidates.SetState(HideState.NoVisual);
	}

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);

		ToggleParticleEmission(on);

		// Silent toggles set the final hide state at once; otherwise OnFinish sets it.
		if (silent) 
		{
			if (on) 
			{
				m_HideCandidates.SetState (HideState.Normal);
			} 
			else 
			{
				m_HideCandidates.SetState (HideState.NoVisual);
			}
		} 
		else 
		{
			m_HideCandidates.SetState(HideState.NoPhysics);
		}
	}

	public void ToggleParticleEmission(bool on)
	{
		ParticleSystem.EmissionModule em = m_Particles.emission;

		// Emission is inverted, so particles play only while the flag is off.
		em.enabled = !on;
	}
}
