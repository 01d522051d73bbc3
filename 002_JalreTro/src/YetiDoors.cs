/*
 * Saves the doors' on flag as a bool. Loading only stores it, and Refresh applies it and returns
 * it.
 */
using UnityEngine;

public class YetiDoors : PlaygroundDoors
{
	public override void ApplyState(StateMicroSaveData data)
	{
		BoolMicroSaveData state = (BoolMicroSaveData)data;

		m_On = state.ValueB;
	}

	public override StateMicroSaveData GetState()
	{
		return new BoolMicroSaveData { ValueB = m_On };
	}

	public override bool Refresh(bool silent)
	{
		SetOn(m_On, silent);

		return m_On;
	}
}
