/*
 * Stops the assigned Animation for the menu pose and, for play, plays the clip named by
 * m_AnimationName, each followed by the shared switch steps.
 */
using UnityEngine;

public class MagicFlowerSelectificator : SelificatorBase
{
	[SerializeField] protected string m_AnimationName = default;
	[SerializeField] protected Animation m_Animation = default;

	public override void SetGui ()
	{
		m_Animation.Stop();
		m_Animation.playAutomatically = false;
		SetGuiUniversal();
	}

	public override void SetGame ()
	{
		m_Animation.playAutomatically = true;
		m_Animation.Play(m_AnimationName);
		SetGameUniversal();
	}
}
