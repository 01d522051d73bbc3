/*
 * A swing holder plays a looping animation and sound while occupied and an idle animation once
 * released. It also flips the snapped character to face the configured direction.
 */
using UnityEngine;

public class Swing : SnapperHolderAnimation
{
	[SerializeField]
	protected Animation m_Animation;

	[SerializeField]
	protected HorseSnapDirection m_Direction;

	private const string m_LoopAnimation = "SwingLoop";

	private const string m_IdleAnimation = "SwingIdle";

	private AudioElement m_AudioLoop;

	protected override void Init()
	{
		base.Init();

		// The loop is created once here; later code only pauses or resumes it.
		m_AudioLoop = SoundManager.Instance.CreateAudioLoop (MountainSounds.Floor3.Swings, transform, true, new Volume (0.75f));
	}

	protected void OnEnable()
	{
		// Re-enabling while occupied restarts the loop animation.
		if (GetAnySnappedSnapper() != null)
		{
			m_Animation.CrossFade(m_LoopAnimation, 0.1f);
		}
	}

	public override void Snap(Snapper snapper)
	{
		// Right makes the character flipped and Left unflipped; other directions leave the flip
		// alone.
		if (m_Direction == HorseSnapDirection.Right)
			snapper.GetParentObject().Run((FlipObjectDragger d) =>
				{
					d.SetFlip(true);
				});
		else if (m_Direction == HorseSnapDirection.Left)
			snapper.GetParentObject().Run((FlipObjectDragger d) =>
				{
					d.SetFlip(false);
				});

		base.Snap(snapper);
	}

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);

		// A slow 1.3 second blend eases into swinging, while release cuts back to idle in 0.01
		// seconds.
		m_Animation.CrossFade(m_LoopAnimation, 1.3f);
		m_AudioLoop?.Pause(false);

		if (m_Direction == HorseSnapDirection.Right)
			snapper.GetParentObject().Run((FlipObjectDragger d) =>
				{
					d.SetFlip(true);
				});
		else if (m_Direction == HorseSnapDirection.Left)
			snapper.GetParentObject().Run((FlipObjectDragger d) =>
				{
					d.SetFlip(false);
				});
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		m_Animation.CrossFade(m_IdleAnimation, 0.01f);
		m_AudioLoop?.Pause(true);
	}

	public override void ResetState()
	{
		base.ResetState();

		m_AudioLoop?.Pause (true);
	}
}
