/*
 * An on/off object whose state is saved as a BoolMicroSaveData. Subclasses react to changes by
 * overriding SetOn(bool, bool).
 */
using UnityEngine;

public class Simple2StatesObject : InteractableObject
{
	protected bool m_On;

	protected virtual void OnEnable ()
	{
		// Re-applies the current state silently each time the object is enabled.
		SetOn (m_On, true);
	}

	public void SetOn(bool on)
	{
		SetOn (on, false);
	}

	protected virtual void SetOn(bool on, bool silent)
	{
		m_On = on;
	}

	public override void PreLoad ()
	{
		base.PreLoad ();
		SetOn (false, true);
	}

	public override StateMicroSaveData GetState ()
	{
		BoolMicroSaveData d = new BoolMicroSaveData ();
		d.ValueB = m_On;
		return d;
	}

	public override void ApplyState (StateMicroSaveData data)
	{
		// Save data of any other type throws an InvalidCastException here.
		BoolMicroSaveData d = (BoolMicroSaveData)data;
		SetOn (d.ValueB, true);
	}

	public bool IsOn()
	{
		return m_On;
	}
}
