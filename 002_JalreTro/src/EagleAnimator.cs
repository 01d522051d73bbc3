/*
 * Plays the eagle's body animations by cross-fading over 0.4 s. It maps "Dragging" and
 * "IdleStatic" to "Idle", ignores empty names, and skips names equal to the last one.
 */
using UnityEngine;

public class EagleAnimator : CharacterAnimator
{
    [SerializeField]
    protected Animation m_Animation;

    public override void SetMainAnimation(string animation)
    {
        switch(animation)
        {
            case "Dragging":
                animation = "Idle";
                break;

            case "IdleStatic":
                animation = "Idle";
                break;
        }

        if (animation != string.Empty && m_LastAnimationName != animation)
        {
           if(isActiveAndEnabled)
            {
                m_Animation.CrossFade(animation, 0.4f);
            }
            // The name is stored even when the component is inactive, so the same request later
            // will not cross-fade.
            m_LastAnimationName = animation;
        }
    }
}
