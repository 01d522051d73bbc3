/*
 * Drives the hat rack's scroll button: a pick sound on press, a looping scroll sound that plays
 * only while movement is being made, and on each move a physics refresh for the hat holders under
 * m_SnapperHoldersRoot.
 */
using UnityEngine;

public class HatsAnimationButton : OptiMomentAnimationButton
{
	[SerializeField]
	protected Transform m_SnapperHoldersRoot;

	protected AudioElement m_Audio;

	protected override void Init()
	{
		base.Init();
		m_Audio = SoundManager.Instance.CreateAudioLoop(
					CastleSounds.ClosetScroll,
					transform, true, null);
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		SoundManager.Instance.CreateAudio(PickSounds.Plastic,
					0.0f, false,
					this.transform, true);
	}

	protected override void MoveMade()
	{
		// Holders update which bodies are enabled before the bodies refresh.
		StaticRunChilds<HatsAnimationSnapperHolder>(m_SnapperHoldersRoot, s => s.MoveMade());
		StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, b => b.Refresh());
		m_Audio.Pause(false);
	}

	protected override void MoveStop()
	{
		base.MoveStop();
		m_Audio.Pause(true);
	}

	public override void ResetState()
	{
		base.ResetState();
		m_Audio.Pause(true);
	}
}
