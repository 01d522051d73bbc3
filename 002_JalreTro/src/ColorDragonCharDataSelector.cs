/*
 * Holds per-prefab character data and a voice pitch (default 1) that ColorDragonCharacter reads
 * after building a dragon.
 */
using UnityEngine;

public class ColorDragonCharDataSelector : MonoBehaviour
{
	[SerializeField]
	protected DataObject m_ParameterObject;

	[SerializeField]
	protected float m_VoicePitch = 1.0f;

	public DataObject ReturnCharData()
	{
		return m_ParameterObject;
	}

	public float ReturnCharVoicePitch()
	{
		return m_VoicePitch;
	}
}
