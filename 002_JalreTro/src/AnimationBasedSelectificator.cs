/*
 * Freezes legacy Animation playback for the still menu pose and resumes it for live play, then
 * runs the shared switch steps from SelificatorBase.
 */
using UnityEngine;

public class AnimationBasedSelectificator : SelificatorBase
{
	[SerializeField] protected Animation m_Animation = default;

	public override void SetGui ()
	{
		if (m_Animation != null)
		{
			m_Animation.playAutomatically = false;
			m_Animation.Stop();
			// All three changes are undone in reverse in SetGame: the component is enabled before
			// Play is called.
			m_Animation.enabled = false;
		}
		else
		{
			// Without an assigned Animation, the same steps go to every Animation the Run helper
			// reaches.
			this.Run<Animation>(a =>
			{
				a.playAutomatically = false;
 				a.Stop();
				a.enabled = false;
			});
		}
		
		SetGuiUniversal();
	}

	public override void SetGame ()
	{
		if (m_Animation != null)
		{
			m_Animation.enabled = true;
			m_Animation.playAutomatically = true;
			m_Animation.Play();
		}
		else
		{
			this.Run<Animation>(a =>
			{
				a.enabled = true;
				a.playAutomatically = true;
				a.Play();
			});
		}
		
		SetGameUniversal();
	}
}
