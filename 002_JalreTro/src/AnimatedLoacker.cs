/*
 * Lock slot for doors: snapping an item in plays a sound and the lock animation, and when the
 * animation ends, particles play and the doors refresh. Release and load set the lock pose
 * silently.
 */
using UnityEngine;

public class AnimatedLoacker : SnapperHolder
{
    [SerializeField]
    protected AnimatedDoors m_Doors;
    [SerializeField]
    protected OptiTwoStateAnimationController m_LockAnimation;
    [SerializeField]
    protected StaticHint m_Hint;

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);

        if (m_Hint != null)
            m_Hint.Forget();
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        m_Doors.Refresh(false);
        m_LockAnimation.Play(false, true);
    }

    public override void PlayEffects(Snapper snapper)
    {
        // Replaces the base effects with the default sound and this animation.
        this.PlayDefaultSound(snapper.transform);

        m_LockAnimation.Play(true, false);
        m_LockAnimation.SetAnimationEndMethod(new OptiTwoStateAnimationDelegate(this.OnAnimationFinished));
    }

    protected void OnAnimationFinished(bool on)
    {
        this.PlayDefaultParticles(this.transform);
        m_Doors.Refresh(false);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        // The lock pose follows the value that Refresh returns.
        m_LockAnimation.Play(m_Doors.Refresh(true), true);
    }
}
