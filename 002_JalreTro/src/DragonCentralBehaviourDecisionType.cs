/*
 * Central decision of a dragon: "Fly" while a rider keeps the snapped-fly flag on, else the
 * grounded idle. GetAnimationForIdleNoFly gives the grounded idle even while the flag is on, for
 * models that keep the dragon on the ground.
 */
using UnityEngine;

public class DragonCentralBehaviourDecisionType : CentralBehaviourDecisionTypeBase
{
    public override string GetAnimationForIdle()
    {
        SnapedFlyDecisionType fly = m_Parent.Get<SnapedFlyDecisionType>();
        return (fly != null && fly.IsOn()) ? "Fly" : GetAnimationForIdleNoFly();
    }

    public override string GetAnimationForDrag()
    {
        return GetAnimationForIdle();
    }

    public virtual string GetAnimationForIdleNoFly()
    {
        return "Idle";
    }
}
