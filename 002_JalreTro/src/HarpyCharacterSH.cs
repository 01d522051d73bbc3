/*
 * Snap holder that keeps the harpy's fly flag on while it is snapped and clears it on release.
 */
using UnityEngine;


	
public class HarpyCharacterSH : HorseSHA
{
    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        // fly always true
        m_Horse.Run<BehaviourDecisionBase>(d => d.Get<SnapedFlyDecisionType>().SetOn(true));
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);

        // fly always true
        m_Horse.Run<BehaviourDecisionBase>(d => d.Get<SnapedFlyDecisionType>().SetOn(true));

        // Except right after a snap or mount, re-enters "PostDrag". With the fly flag set, the
        // harpy model maps this to "PostDragFly", and the Dragon params quadruple its duration.
        m_Horse.Run<BehaviourModelBase>(b =>
        {
            if(b.GetCurModelType() != "IdleAfterSnap" && b.GetCurModelType() != "IdleAfterMount")
                b.CreatePlacementModel("PostDrag", string.Empty, new DragonPostDragPlacementModelParams());
        });
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
		
        m_Horse.Run<BehaviourDecisionBase>(d => d.Get<SnapedFlyDecisionType>().SetOn(false));

        // With the flag now cleared, "PostDrag" resolves to the grounded gravity model
        // "PostDragIdle".
        m_Horse.Run<BehaviourModelBase>(b =>
        {
            if(b.GetCurModelType() != "IdleAfterSnap"  && b.GetCurModelType() != "IdleAfterMount")
                b.CreatePlacementModel("PostDrag", string.Empty, null);
        });
    }
}
