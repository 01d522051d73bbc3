/*
 * Holds a part's colour index and saves or restores it as an int micro save; -1 means no colour
 * has been set yet.
 */
using UnityEngine;

public class CompositorObjectcolor : InteractableObject
{
	protected int m_ColorIndex = -1;

	public override StateMicroSaveData GetState()
	{
		return new IntMicroSaveData
		{
			ValueI = m_ColorIndex
		};
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		IntMicroSaveData intMicroSaveData = (IntMicroSaveData)(object)data;
		SetColor(intMicroSaveData.ValueI);
	}

	public void SetColor(int index)
	{
		if (m_ColorIndex != index)
		{
			m_ColorIndex = index;
		}
	}
}
