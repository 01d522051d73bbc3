/*
 * Turns the object's Animation and Animator components on when a physics body reports an overlap
 * and off when one reports leaving. Both start off at Init and return to off on ResetState. The
 * calls arrive through PhysicsBody collision tracking, which notifies the InteractableObject
 * components on both bodies' roots.
 */
using UnityEngine;

public class AnimationTracker : InteractableObject
{
    protected Animation m_Animation;
    protected Animator m_Animator;

    protected override void Init()
    {
        m_Animation = GetComponent<Animation>();
        m_Animator = GetComponent<Animator>();

        ColliderExits(null);
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        if (m_Animation != null) m_Animation.enabled = true;
        if (m_Animator != null) m_Animator.enabled = true;
    }

    public override void ColliderExits(PhysicsBody p)
    {
        if (m_Animation != null) m_Animation.enabled = false;
        if (m_Animator != null) m_Animator.enabled = false;
    }

    public override void ResetState()
    {
        ColliderExits(null);
    }
}
