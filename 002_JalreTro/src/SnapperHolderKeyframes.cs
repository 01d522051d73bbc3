/*
 * Forwards the character's Trampoline animation keyframe to the trampoline it is snapped on,
 * ignoring other keys and holders.
 */
using UnityEngine;

public class SnapperHolderKeyframes : InteractableObject
{
	[SerializeField] protected CharacterSnapper m_Snapper;

	public override void AnimationKeyFrame(string key)
	{
		if (key == "Trampoline" && m_Snapper != null && m_Snapper.GetSnapperHolder() is Trampoline)
		{
			((Trampoline)m_Snapper.GetSnapperHolder()).PlayAnimation();
		}
	}
}
