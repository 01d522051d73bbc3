/*
 * Mirrors each on/off change of the base two-state object in an animation and, unless silent,
 * plays the on or off sound. OnFinish is hooked as the animation-end callback for subclasses.
 */
using UnityEngine;

public class ClickAnd2StateAnimation : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation;

    [SerializeField]
    protected SoundType m_OnSound;
    [SerializeField]
    protected SoundType m_OffSound;

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        m_Animation?.Play(on, silent);
        m_Animation?.SetAnimationEndMethod(OnFinish);

        // No sound plays if either sound is P_Null.
        if (m_OnSound.m_SoundEnum != "P_Null" && m_OffSound.m_SoundEnum != "P_Null")
        {
            if (!silent)
            {
                SoundManager.Instance.CreateAudio(on ? m_OnSound : m_OffSound, 0.0f, false, transform, true, null);
            }
        }
    }

    protected virtual void OnFinish(bool on)
    {

    }
}
