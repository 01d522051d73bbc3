/*
 * Snapping starts the character animation from its first frame at a zeroed position, and releasing
 * or resetting stops and rewinds it. Every animation key frame plays the net animation.
 */
using UnityEngine;

public class TrampolineNonAnimating : SnapperHolderCharacter
{
	[SerializeField]
	protected Animation m_CharacterAnimation;

	[SerializeField]
	protected Animation m_NetAnimation;

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);

		// Position is zeroed before playing so the animation starts from the holder's origin.
		m_CharacterAnimation.transform.localPosition = Vector3.zero;
		m_CharacterAnimation.Rewind();
		m_CharacterAnimation.Play();
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		m_CharacterAnimation.Stop();
		m_CharacterAnimation.Rewind();
		m_CharacterAnimation.transform.localPosition = Vector3.zero;
	}

	public void PlayAnimation()
	{
		m_NetAnimation.Play();
	}

	public override void AnimationKeyFrame(string key)
	{
		base.AnimationKeyFrame(key);

		PlayAnimation();
	}

	public override void ResetState()
	{
		base.ResetState();

		m_CharacterAnimation.transform.localPosition = Vector3.zero;
		m_CharacterAnimation.Rewind();
		m_CharacterAnimation.Stop();
	}
}
