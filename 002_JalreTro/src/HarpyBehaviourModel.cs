/*
 * Harpy placement-model registry that splits the generic "PostDrag" and "IdleGround" requests into
 * flying and grounded variants, based on the snapped-fly decision.
 */
using UnityEngine;


	
public class HarpyBehaviourModel : CharacterBehaviourModel
{
    public HarpyBehaviourModel()
    {
        Add("InputDown", typeof(HarpyCharacterDraggingPlacementModel));
        Add("PostDragIdle", typeof(HarpyGravityPlacementModel));
        Add("PostDragFly", typeof(HarpyPostDragPlacementModel));
        Add("IdleGroundIdle", typeof(HarpyGroundIdleStandingPlacementModel));
        Add("IdleGroundFly", typeof(HarpyIdleStandingPlacementModel));
    }

    public override PlacementModelBase CreatePlacementModel(string type = "", string session = "", PlacementModelBaseParams parameters = null)
    {
        // Stays false when no decision component or no snapped-fly decision exists, which selects
        // the grounded variants.
        bool fly = false;

        Run<BehaviourDecisionBase>(d =>
        {
            var decision = d.Get<SnapedFlyDecisionType>();
            if(decision != null) fly = decision.IsOn();
        });

        // For example, "PostDrag" with fly on becomes "PostDragFly". Other types pass through
        // unchanged.
        if(type == "PostDrag")
            type = fly ? "PostDragFly" : "PostDragIdle";

        if(type == "IdleGround")
            type = fly ? "IdleGroundFly" : "IdleGroundIdle";

        return base.CreatePlacementModel(type, session, parameters);
    }
}
