/*
 * Adds a looping sound and an animation to fly mode; each SetFlyMode call crossfades to the fly or
 * idle clip over 0.3 seconds.
 */
using UnityEngine;

public class MotorHelmetBehaviourModel : LeviathanInertionBehaviourModel
{
    [SerializeField]
    protected SoundType m_AudioType;

    [SerializeField]
    protected Animation m_Animation;

    [SerializeField]
    protected string m_IdleAnimationName;

    [SerializeField]
    protected string m_FlyAnimationName;

    protected AudioElement m_Audio;

    public override void SetFlyMode(bool f)
    {
        base.SetFlyMode(f);

        // The loop is created on the first switch into flying and afterwards is only paused or
        // resumed.
        if (f && m_Audio == null)
        {
            m_Audio = SoundManager.Instance.CreateAudioLoop(m_AudioType, transform, true);
        }

        if (m_Audio != null)
        {
            m_Audio.Pause(!f);
        }

        m_Animation.CrossFade(f ? m_FlyAnimationName : m_IdleAnimationName, 0.3f);
    }
}
