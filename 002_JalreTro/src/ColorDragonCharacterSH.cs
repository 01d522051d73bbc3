/*
 * Handles snapping for dragons: a snap turns the snapped-fly decision on and a release turns it
 * off. Snap and Release then create "PostDrag", which reads that decision to choose flight or
 * landing, so the flag must be set first. SnapSilent changes only the flag.
 */
using UnityEngine;
public class ColorDragonCharacterSH : HorseSHA
{
    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        m_Horse.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase runnable)
        {
            runnable.Get<SnapedFlyDecisionType>().SetOn(true);
        });
    }
    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);
        m_Horse.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase runnable)
        {
            runnable.Get<SnapedFlyDecisionType>().SetOn(true);
        });
        m_Horse.Run<BehaviourModelBase>(delegate(BehaviourModelBase bb)
        {
            bb.CreatePlacementModel("PostDrag");
        });
    }
    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Horse.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase runnable)
        {
            runnable.Get<SnapedFlyDecisionType>().SetOn(false);
        });
        m_Horse.Run<BehaviourModelBase>(delegate(BehaviourModelBase bb)
        {
            bb.CreatePlacementModel("PostDrag");
        });
    }
}
