/*
 * Crossfades the Animation components on this object to a named clip over 0.5 s, and remembers the
 * clip so it can be restarted when the object is enabled again.
 */
using UnityEngine;

public class ColorDragonSmallAnimator : InteractableObject
{
    protected string    m_Animation = string.Empty;

    public virtual void Play(string animation)
    {
        // A repeated or empty name is ignored, so the current clip's crossfade is never restarted.
        if (m_Animation!=animation && animation != string.Empty)
        {
            if (animation == null)
                Debug.Log("animation null");
            m_Animation = animation;
            Run<Animation>( delegate( Animation a )
            {
                a.CrossFade( m_Animation, 0.5f );        
            } );
        }
    }

    protected virtual void OnEnable()
    {
        if (!string.IsNullOrEmpty(m_Animation))
        {
            string prevA = m_Animation;
            // Clearing the stored name lets the next Play of the same clip go through.
            m_Animation = string.Empty;
            Run<Animation>( delegate( Animation a )
            {
                a.Play( prevA );        
            } );
        }
    }
}
