/*
 * Sign post button: pressing it sails the ship in or out, and touching it plays a plastic pick
 * sound.
 */
using UnityEngine;

public class ShipSignPostButton : PushUpInsideDoubleImageButton
{
	[SerializeField] protected ShipMoving m_Ship;

	public override void Do()
	{
		m_Ship.OnSignPost();
	}

	protected override void TouchEnters(Vector3 mousePosition)
	{
		base.TouchEnters(mousePosition);
		
		SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0.0f, false, transform);
	}
}
