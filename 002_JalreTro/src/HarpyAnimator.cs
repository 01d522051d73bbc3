/*
 * Splits harpy animation between legs and body.
 */
using UnityEngine;


public class HarpyAnimator : CharacterAnimator
{
    [SerializeField]
    protected LegAnimator m_LegsAnimator;
    [SerializeField]
    protected BodyAnimator m_BodyAnimator;
    protected string m_LastBodyAnimation;
		
    /// <summary>
    /// Replays the last body animation when the component is re-enabled, because SetBodyAnimation
    /// ignores requests while disabled.
    /// </summary>
    protected override void OnEnable()
    {
        SetBodyAnimation(m_LastBodyAnimation);
        base.OnEnable();
    }

    public override void SetMainAnimation(string animation)
    {
        // "Lay" goes only to the body, while the main animation becomes "Idle".
        if(animation == "Lay")
        {
            SetBodyAnimation(animation);
            animation = "Idle";
        }
        base.SetMainAnimation(animation);
    }

    public void SetBodyAnimation(string animation)
    {
        // Ignores empty names and requests made while inactive, so m_LastBodyAnimation only
        // records requests that were applied.
        if(animation != string.Empty && isActiveAndEnabled)
        {
            m_LastBodyAnimation = animation;
            // Legs accept only these four names; any other name crossfades the legs to "Idle".
            if(animation == "Dancing" || animation == "Idle" || animation == "Lay" || animation == "Fly")
                m_LegsAnimator.SetMainAnimation(animation);
            else
                m_LegsAnimator.SetMainAnimation("Idle");

            // Only "Chair" is renamed, to "Lay". For example, "Dancing" dances the legs, and
            // BodyAnimator turns it into "Idle".
            switch(animation)
            {
                case "Chair":
                    m_BodyAnimator.SetMainAnimation("Lay");
                    break;
                case "Fly":
                    m_BodyAnimator.SetMainAnimation("Fly");
                    break;
                case "Idle":
                    m_BodyAnimator.SetMainAnimation("Idle");
                    break;
                default:
                    m_BodyAnimator.SetMainAnimation(animation);
                    break;
            }
        }
    }
}
