/*
 * Post-drag model that chooses flight or landing at construction and replaces itself with
 * "PostDragFly" or "PostDragIdle".
 */
using UnityEngine;
public class ColorDragonPostDragPlacementModel2 : StandardDynamicPlacementModel
{
    public override void Construct()
    {
        DynamicObject d = GetTransform().GetComponent<DynamicObject>();
        GravityManager.GravityFinalPosition p = GravityManager.Instance.GetGravityFallPosition(this, d.GetMask());
        Vector3 bp = GravityManager.Instance.GetStartPosition(this);
        float gd = 1.0f;
        if (p.Collider != null)
        {
            gd = Vector2.Distance(bp, p.ColliderPosition);
        }
        // Flies when the landing collider is more than 0.1 away, or when none was found, since gd
        // then stays 1. A 0.05 drop lands unless the snapped-fly decision is on.
        bool flyStrong = gd > 0.1f;
        bool fly = flyStrong;
        if (!fly)
        {
            this.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase bb)
            {
                fly = bb.Get<SnapedFlyDecisionType>().IsOn();
            });
        }
        m_Parent.CreatePlacementModel(fly ? "PostDragFly" : "PostDragIdle");
        // Landing on a collider with PandoraBallSkipTillCollision sets the flip to the opposite of
        // its Right flag.
        if (!fly && p.Collider != null)
        {
            PandoraBallSkipTillCollision s = p.Collider.GetComponent<PandoraBallSkipTillCollision>();
            if (s != null)
            {
                this.Run<FlipObjectDragger>(delegate(FlipObjectDragger f)
                {
                    f.SetFlip(!s.Right);
                });
            }
        }
    }
}
