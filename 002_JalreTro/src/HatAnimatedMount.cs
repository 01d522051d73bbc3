/*
 * Hat mount that plays an opening animation and sound when mounted, and a closing animation and
 * sound when removed.
 */
using UnityEngine;

public class HatAnimatedMount : HatMount
{
    [SerializeField]
    protected bool m_SinglePlay;
    [SerializeField]
    protected Animation m_Anim;
    [SerializeField]
    protected OptiTwoStateAnimationController m_AnimCont;
    [SerializeField]
    protected SoundType m_Audio;
    [SerializeField]
    protected float m_AudioDelay;
    [SerializeField]
    protected SoundType m_CloseAudio;

    public override void OnMounted(CharacterTrigger trigger)
    {
        base.OnMounted(trigger);
        PlayAnim(true);
        // This sound starts after m_AudioDelay, separate from the snap effects of the base mount.
        SoundManager.Instance.CreateAudio(m_Audio, m_AudioDelay, false, transform);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        PlayAnim(false);
        SoundManager.Instance.CreateAudio(m_CloseAudio, 0f, false, transform);
    }

    public void PlayAnim(bool open)
    {
        // Single-play hats run m_Anim only when opening and do nothing on close; others drive the
        // two-state controller open or closed.
        if (m_SinglePlay && open)
        {
            m_Anim.Play();
        }
        else if (!m_SinglePlay)
        {
            m_AnimCont.Play(open);
        }
    }
}
