/*
 * Hands out the list's clips in turn, one per GetSound call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundList
{
	public List<AudioClip> 			m_Sounds = new List<AudioClip>();
	private int						m_Index = 0;

	public AudioClip GetSound()
	{
		// The counter rises before use, so with three clips the calls return index 1, 2, 0, 1. A
		// null slot or an empty list yields null.
		m_Index++;
		if (m_Sounds != null && m_Sounds.Count > 0) //Grand list.
		{
			int index = m_Index % m_Sounds.Count;
			if (m_Sounds[index] != null)
			{
				return m_Sounds[index];
			}
		}
		return null;
	}
}
