/*
 * Plays a simple creature's main animation by cross-fading its legacy Animation clips.
 * GetNormalAnimation names the clip it returns to when released or when switching menu and play.
 */
using UnityEngine;

public class PrimitiveCharacterAnimator : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;

    [SerializeField]
    protected string m_NormalAnimation = "Idle";

    [SerializeField]
    protected float m_FadeTime = 0.3f;

    /// <summary>
    /// Cross-fades even to the clip already playing, so it takes over again after the selector
    /// restarted the default clip. Empty names are ignored.
    /// </summary>
    public void SetMainAnimation(string animation)
    {
        if (m_Animation == null)
            m_Animation = GetComponentInChildren<Animation>();

        if (!string.IsNullOrEmpty(animation) && m_Animation != null)
            m_Animation.CrossFade(animation, m_FadeTime);
    }

    public string GetNormalAnimation()
    {
        return m_NormalAnimation;
    }
}
