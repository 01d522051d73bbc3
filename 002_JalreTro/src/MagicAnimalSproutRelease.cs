/*
 * Plays a release sound the first time a sprout is pressed while it is still marked as being in a
 * creator. The mark comes from PostLoad, when an ExchangeObjectInstanceCreator parent exists, or
 * from SetInCreator, and the first press clears it.
 */
using UnityEngine;

public class MagicAnimalSproutRelease : InteractableObject
{
	protected bool m_InCreator;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		if (m_InCreator)
		{
			m_InCreator = false;

			OnRelease();
		}
	}

	protected virtual void OnRelease()
	{
		SoundManager.Instance.CreateAudio(ForestSounds.Floor2.SproutRelease, 0f, false, transform, true, null);
	}

	public virtual void SetInCreator()
	{
		m_InCreator = true;
	}

	public override void PostLoad()
	{
		m_InCreator = (GetComponentInParent<ExchangeObjectInstanceCreator>() != null);
	}
}
