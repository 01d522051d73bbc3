/*
 * Passes a key string to AnimationKeyFrame on every InteractableObject under m_Root. If m_Root is
 * unset, it falls back to this object's transform on first use.
 */
using UnityEngine;

public class AnimationKeyFramePass : AdvancedMonoBehaviour
{
	[SerializeField] protected Transform m_Root;

	public void KeyFrame(string key)
	{
		if (m_Root == null)
			m_Root = transform;
		AdvancedMonoBehaviour.StaticRunChilds<InteractableObject>(m_Root, (InteractableObject i) => i.AnimationKeyFrame(key));
	}
}
