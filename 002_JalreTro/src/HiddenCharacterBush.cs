/*
 * Toggling the bush swaps which of two physics-body sets is enabled and raises or lowers the
 * character snapper to match.
 */
using UnityEngine;

public class HiddenCharacterBush : ClickAnd2StateAnimation
{
	[SerializeField]
	protected PhysicsBody[] m_OnBodies;

	[SerializeField]
	protected PhysicsBody[] m_OffBodies;

	[SerializeField]
	protected HiddenBushSnapperHolderAnimation m_CharacterSnapper;

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);

		foreach (PhysicsBody onBody in m_OnBodies)
		{
			// Each body is enabled or disabled with this instance's hash string as the key.
			onBody.EnableBy(on, this.GetHashCode().ToString());
		}

		foreach (PhysicsBody offBody in m_OffBodies)
		{
			offBody.EnableBy(!on, this.GetHashCode().ToString());
		}

		m_CharacterSnapper.SetStand(on, silent);
	}
}
