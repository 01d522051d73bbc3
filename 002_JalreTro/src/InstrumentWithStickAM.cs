/*
 * Adds a stick that is shown only while all the instrument's parts are in the character's hands,
 * and hidden on unmount and reset.
 */
using UnityEngine;

public class InstrumentWithStickAM : InstrumentAM
{
	[SerializeField]
    protected Transform m_Stick;

	public override void OnMountedSilent(CharacterTrigger trigger)
	{
		base.OnMountedSilent(trigger);
		m_Stick.gameObject.SetActive(IsAllDeparted());

	}

	public override void OnUnMounted(CharacterTrigger ct)
	{
		base.OnUnMounted(ct);
		m_Stick.gameObject.SetActive(false);

	}

	public override void ResetState()
	{
		base.ResetState();
		m_Stick.gameObject.SetActive(false);
	}
}
