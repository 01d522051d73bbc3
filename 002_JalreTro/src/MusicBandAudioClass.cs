/*
 * Owns one looped audio element for an instrument, created with a panning, and pairs pausing with
 * registration in the scene's MusicBandLogic. On resumes the loop and then registers; Off
 * unregisters and then pauses. GetTime and SetTime expose the loop position.
 */
using UnityEngine;

public class MusicBandAudioClass
{
	GameObject m_EffectObject;

	protected AudioElement m_Audio;
	protected InstrumentMusicType m_MusicType;
	protected Transform m_Transform;
	protected SoundType m_Sound;
	protected float m_Panning;

	public InstrumentMusicType GetMusicType()
	{
		return m_MusicType;
	}

	public Transform GetTransform()
	{
		return m_Transform;
	}

	public MusicBandAudioClass(Transform t, SoundType s, InstrumentMusicType mt, float panning)
	{
		m_Transform = t;
		m_Sound = s;
		m_MusicType = mt;
		m_Panning = panning;
		m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound.m_SoundEnum, m_Transform, true, new PauseStopTime(0.2f), new AudioPan(panning));
	}

	public void On()
	{
		m_Audio.Pause(false);
		// Registration is skipped when there is no RegisterManager or MusicBandLogic, so the loop
		// still plays without them.
		if (RegisterManager.Instance != null && RegisterManager.Instance.GetComponent<MusicBandLogic>() != null)
			RegisterManager.Instance.GetComponent<MusicBandLogic>().Register(this, m_MusicType);
	}

	public void Off()
	{
		if (RegisterManager.Instance != null && RegisterManager.Instance.GetComponent<MusicBandLogic>() != null)
			RegisterManager.Instance.GetComponent<MusicBandLogic>().Unregister(this);
		m_Audio.Pause(true);
	}

	public void ResetState()
	{
		// Stops the old loop and creates a fresh one, leaving this band unregistered.
		m_Audio.Stop();
		m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound.m_SoundEnum, m_Transform, true, new PauseStopTime(0.2f), new AudioPan(m_Panning));

		if (RegisterManager.Instance != null && RegisterManager.Instance.GetComponent<MusicBandLogic>() != null)
			RegisterManager.Instance.GetComponent<MusicBandLogic>().Unregister(this);
	}

	public float GetTime()
	{
		return m_Audio.GetTime();
	}

	public void SetTime(float time)
	{
		m_Audio.SetTime(time);
	}
}
