/*
 * Plays sounds on animation keys of a two-state controller. Keys containing IN_ sound only while
 * it runs forward, OUT_ only backward, and others both ways. Once a key passes that check, the
 * previous sound is stopped, even if no match follows. The stripped key is then looked up in
 * m_Keys, and the sound at the same index plays.
 */
using UnityEngine;

public class TwoStateAnimationAudio : InteractableObject
{
    [SerializeField] protected OptiTwoStateAnimationController m_Controller;
    [SerializeField] protected string[] m_Keys;
    [SerializeField] protected SoundType[] m_Sounds;
    [SerializeField] protected Transform m_AudioPosition;

    protected AudioElement m_Audio;

    public void PlayOnKey(string key)
    {
        if (key.Contains("IN_") && !m_Controller.IsForwardDirection()) return;
        if (key.Contains("OUT_") && m_Controller.IsForwardDirection()) return;

        if (m_Audio != null) m_Audio.Stop();

        string rKey = key.Replace("IN_", "");
        rKey = rKey.Replace("OUT_", "");

        for (int i = 0; i < m_Keys.Length; ++i)
        {
            if (m_Keys[i] == rKey)
            {
                m_Audio = SoundManager.Instance.CreateAudio(m_Sounds[i], 0.0f, false, m_AudioPosition != null ? m_AudioPosition : transform, true, null);
                return;
            }
        }
    }
}
