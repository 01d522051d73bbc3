/*
 * Switches the skateboard between flying and idle, pausing or resuming one looping sound and
 * cross-fading between the idle and fly clips.
 */
using UnityEngine;

public class ScateboardBehaviourModel : LeviathanInertionBehaviourModel
{
    [SerializeField] protected SoundType m_AudioType;

    [SerializeField] protected Animation m_Animation;
    [SerializeField] protected string m_IdleAnimationName;
    [SerializeField] protected string m_FlyAnimationName;

    protected AudioElement m_Audio;

    public override void SetFlyMode(bool f)
    {
        base.SetFlyMode(f);

        // The loop is created the first time fly mode turns on and reused after that, so turning
        // fly mode off before then plays no sound.
        if (f && m_Audio == null)
            m_Audio = SoundManager.Instance.CreateAudioLoop(m_AudioType, transform, true, null);

        if (m_Audio != null) m_Audio.Pause(!f);

        m_Animation.CrossFade(f ? m_FlyAnimationName : m_IdleAnimationName, 0.3f);
    }
}
