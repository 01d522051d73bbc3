/*
 * Touching the button plays a button sound. Its action flips the linked doors' state, not
 * silently, and plays a slide sound.
 */
using UnityEngine;

public class YetiButton : PushUpInsideDoubleImageButton
{
	[SerializeField]
	protected PlaygroundDoors m_Doors;

	public override void Do()
	{
		m_Doors.SetOn(!m_Doors.IsOn(), false);
		SoundManager.Instance.CreateAudio(MountainSounds.Floor3.RockGateSlide, 0f, false, transform);
	}

	protected override void TouchEnters(Vector3 mousePosition)
	{
		base.TouchEnters(mousePosition);
		SoundManager.Instance.CreateAudio(MountainSounds.Floor3.RockButton, 0f, false, transform);
	}
}
