/*
 * Mirrors the music setting onto the sibling AudioController. Off mutes it, so its coroutine
 * disables the source and ends; on unmutes it and restarts the coroutine.
 */
using UnityEngine;

public class AudioMuteController : MonoBehaviour
{
    private AudioController m_AudioController;

    // Use this for initialization
    void Start()
    {
        m_AudioController = GetComponent<AudioController>();
        SoundEnabledChanged(SoundManager.Instance.IsMusicEnabled());
    }

    public void SoundEnabledChanged(bool value)
    {
        m_AudioController.SetMuted(!value);
        if (value)
        {
            m_AudioController.ResumeAudio();
        }
    }
}
