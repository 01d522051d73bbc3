/*
 * Dynamic model that keeps the standard table but uses its own types for post-drag and ground
 * idle.
 */
using UnityEngine;

public class StandardLeviathanBehaviourModel : StandardDynamicBehaviourModel {

    public StandardLeviathanBehaviourModel() {
        Add("PostDrag", typeof(LeviathanPostDragPlacementModel), null);
        Add("IdleGround", typeof(StandardIdleLeviathatingPlacementModel), null);
    }
}
