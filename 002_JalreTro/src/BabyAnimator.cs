/*
 * Maps named main animations to Animator bools. A switch clears the previous animation's bool and
 * sets the new one, and Idle turns both Chair and Lay off.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class BabyAnimator : CharacterAnimator {

    protected override void Init() {
        SetMainAnimation("Idle");
    }
    public override void SetMainAnimation(string animation) {
        if (m_LastAnimationName != animation) {
            StopLastAnimation();

            // Other names set no bool but still become the last animation, so a later switch
            // clears a bool of that name.
            switch (animation) {
                case "Chair":
                    m_Animator.SetBool("Chair", true);
                    break;
                case "Idle":
                    m_Animator.SetBool("Chair", false);
                    m_Animator.SetBool("Lay", false);
                    break;
                case "IdleStatic":
                    m_Animator.SetBool(animation, true);
                    break;
            }

            m_LastAnimationName = animation;
        }
    }
    protected void StopLastAnimation() {
        // Idle has no bool of its own, and empty means nothing has been set yet.
        if (m_LastAnimationName != "Idle" && m_LastAnimationName != string.Empty)
            m_Animator.SetBool(m_LastAnimationName, false);
    }
    public override void ResetState() {
        // The bool is cleared before the base reset runs.
        StopLastAnimation();
        base.ResetState();
    }
}
