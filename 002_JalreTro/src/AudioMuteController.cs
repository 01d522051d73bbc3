/*
 * Mirrors the music setting onto the sibling AudioController. Off mutes it, so its coroutine
 * disables the source and ends; on unmutes it, enables the source and restarts the coroutine.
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
            // The mute disabled the source; the coroutine disables it again if it is paused.
            m_AudioController.GetSource().enabled = true;
            m_AudioController.ResumeAudio();
        }
    }
}
