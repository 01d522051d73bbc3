/*
 * Plays a character's emotion sounds at its pitch and keeps the started audio elements so they can
 * be stopped together; finished ones are pruned before each stop or play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSound : InteractableObject
{
	[SerializeField] protected float m_InitialPitch = 1f;

	protected List<AudioElement> m_AudioElement = new List<AudioElement>();

	protected float m_Pitch = 1f;

	public void StopAllSounds()
	{
		CleanFinished();
		foreach (AudioElement element in m_AudioElement)
		{
			element.Stop();
		}
	}

	/// <summary>
	/// Returns how long the caller should wait: clip length divided by the pitch it plays at,
	/// m_Pitch × m_InitialPitch, for one-shots (a 2 s clip at pitch 2 gives 1), half of
	/// float.MaxValue for loops, and 1 when no clip is found.
	/// </summary>
	public float PlaySound(ExpressionType type, bool loop)
	{
		AudioClip clip = null;
		try
		{
			DataCharacterBase data = GetComponent<CharacterBase>().Parameters();
			int index = (int)type;
			if (data.m_EmotionSound != null && index < data.m_EmotionSound.Length && data.m_EmotionSound[index] != null)
				clip = data.m_EmotionSound[index].GetSound();

			// Falls back to the name-based table when the direct table has no clip for this
			// expression; any exception while looking up is logged and treated as no clip.
			if (clip == null && data.m_EmotionSoundNames != null && index < data.m_EmotionSoundNames.Length && data.m_EmotionSoundNames[index] != null)
				clip = data.m_EmotionSoundNames[index].GetSound();
		}
		catch (Exception e)
		{
			AnalyticsManager.LogException(e, name + " getting clip");
			clip = null;
		}

		CleanFinished();

		if (clip != null)
		{
			AudioElement element = SoundManager.Instance.CreateAudio(clip, 0f, loop, transform, true,
				new AudioParameter[] { new PauseStopTime(0.4f), new AudioPitch(m_Pitch * m_InitialPitch) });
			m_AudioElement.Add(element);

			if (!loop)
				return clip.length / (m_Pitch * m_InitialPitch);

			return float.MaxValue / 2f;
		}

		return 1f;
	}

	protected void CleanFinished()
	{
		for (int i = m_AudioElement.Count - 1; i >= 0; i--)
		{
			if (m_AudioElement[i].IsFinished())
				m_AudioElement.RemoveAt(i);
		}
	}

	public override void ResetState()
	{
		base.ResetState();

		foreach (AudioElement element in m_AudioElement)
		{
			element.Stop();
		}
		m_AudioElement.Clear();

		StopAllCoroutines();
	}

	public void SetPitch(float p)
	{
		m_Pitch = p;
	}
}
