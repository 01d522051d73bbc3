/*
 * Drag handle whose selection width is a fixed inspector value rather than one read from character
 * parameters.
 */
using UnityEngine;

public class NoParametersObjectDragger : ObjectDragger
{
	[SerializeField]
	protected float m_Width;
	
	public override float GetSelectionWidth()
	{
		return m_Width;
	}
}
