/*
 * Singleton that maps ambience keys to configured volumes. Each volume is scaled by
 * m_AmbienceVolumeMul and forced to zero while music is disabled.
 */
using UnityEngine;

public class AmbienceManager : AdvancedMonoBehaviour
{
	public static AmbienceManager Instance;

	[SerializeField]
	protected AmbienceRecord[] m_Volumes;

	public void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	public float GetVolume(string s)
	{
		if (!SoundManager.Instance.IsMusicEnabled())
		{
			return 0;
		}
		for (var i = 0; i < m_Volumes.Length; ++i)
		{
			if (m_Volumes[i].Key == s)
			{
				return m_Volumes[i].Volume * m_AmbienceVolumeMul;
			}
		}
		// An unknown key gets a volume of 1, and the multiplier is not applied.
		return 1;
	}

	[SerializeField]
	protected float m_AmbienceVolumeMul = 1;
}
