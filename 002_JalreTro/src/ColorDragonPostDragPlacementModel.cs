/*
 * Gravity model that, once processing is on, replaces itself on the first fixed update with
 * "PostDragFly" when the snapped-fly decision is on, otherwise with "PostDragIdle".
 */
using UnityEngine;
public class ColorDragonPostDragPlacementModel : StandardGravityPlacementModel
{
    protected bool m_SwitchToAuto = true;
    public override void Construct()
    {
        base.Construct();
        SetProcessing(true);
    }
    public override void FixedUpdate()
    {
        this.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase d)
        {
            m_Parent.CreatePlacementModel(d.Get<SnapedFlyDecisionType>().IsOn() ? "PostDragFly" : "PostDragIdle");
        });
    }
}
