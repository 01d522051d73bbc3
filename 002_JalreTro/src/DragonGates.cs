/*
 * A two-state gate. SetOn drives the animator, runs the loop sound only during a non-silent
 * change, plays the open or close one-shot, then records m_On. When the animator reports the end,
 * the loop pauses, and the up particles play after opening or the down particles after closing.
 * OnEnable and PostLoad reapply the stored state silently.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonGates : InteractableObject
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animator;
    [SerializeField]
    protected List<ParticleSystem> m_UpParticles;
    [SerializeField]
    protected List<ParticleSystem> m_DownParticles;

    [SerializeField]
    protected SoundType m_AudioLoopSound;
    [SerializeField]
    protected SoundType m_AudioOpenSound;
    [SerializeField]
    protected SoundType m_AudioCloseSound;

    protected AudioElement m_Audio;

    protected bool m_On;

    protected override void Init()
    {
        // Registering here routes the animator's end callback to AnimationFinished, including
        // subclass overrides.
        m_Animator.SetAnimationEndMethod(AnimationFinished);
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_AudioLoopSound, transform);
    }

    protected virtual void OnEnable()
    {
        SetOn(m_On, true);
    }

    public virtual bool Refresh(bool silent)
    {
        SetOn(m_On, silent);
        return m_On;
    }

    public virtual void SetOn(bool on, bool silent)
    {
        m_Animator.Play(on, silent);
        // m_On still holds the old state here. A non-silent change from closed to open resumes the
        // loop; repeating the same state keeps it paused.
        m_Audio?.Pause(silent || m_On == on);
        if (!silent)
        {
            // A non-silent call plays the one-shot even when the state does not change.
            SoundManager.Instance.CreateAudio(on ? m_AudioOpenSound : m_AudioCloseSound, 0, false, transform);
        }
        // Assigned last so that the comparison above, and subclasses reading m_On before calling
        // base, see the previous state.
        m_On = on;
    }

    protected virtual void AnimationFinished(bool on)
    {
        m_Audio?.Pause(true);
        if (on && m_UpParticles != null)
        {
            foreach(var p in m_UpParticles)
            {
                p.Play();
            }
        }
        else if(m_DownParticles != null)
        {
            foreach (var p in m_DownParticles)
            {
                p.Play();
            }
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();
        Refresh(true);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Audio?.Pause(true);
    }

    public bool IsOn()
    {
        return m_On;
    }
}
