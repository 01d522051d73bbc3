/*
 * Maps each behaviour state name to the placement model type the character uses in it. MustFly
 * reports whether a snapped or air fly decision is on. The three rotator and position overrides
 * are empty, so these updates do nothing for this model.
 */
using UnityEngine;

public class LeviathanInertionCharacterBehaviourModel : LeviathanInertionBehaviourModel
{
    public LeviathanInertionCharacterBehaviourModel() : base()
    {
        Add("InputDown", typeof(LeviathanInertionDragCharacterDragPlacementModel));
        Add("PostDrag", typeof(LeviathanInertionPostDragCalcFlyPlacementModel));
        Add("Gravity", typeof(LeviathanInertionCharacterGravityPlacementModel));
        Add("Idle", typeof(LeviathanInertionCharacterIdlePlacementModel));
        Add("AutoFly", typeof(LeviathanInertionCharacterAutoFlyPlacementModel));
        Add("IdleGroundIdle", typeof(CharacterIdleStandingPlacementModel));
        Add("IdleGroundFly", typeof(CharacterIdleStandingPlacementModel));
        Add("Selector", typeof(CharacterSelectorPlacementModel));
        Add("Snap", typeof(CharacterSnapPlacementModel));
        Add("IdleAfterMountOrSnap", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleAfterMount", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleAfterSnap", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleGround", typeof(LeviathanInertionStandPlacementModel));
        Add("IdlePool", typeof(CharacterIdleStandingPlacementModel));
        Add("IdleOcean", typeof(CharacterIdleOceanPlacementModel));
        Add("IdleClouds", typeof(CharacterIdleCloudsPlacementModel));
    }

    public override bool MustFly()
    {
        bool fly = false;

        // Each BehaviourDecisionBase visited overwrites fly, so with several components the last
        // one decides; with none, the result is false.
        Run<BehaviourDecisionBase>((d) => { fly = d.Get<SnapedFlyDecisionType>().IsOn() || d.Get<AirFlyDecisionType>().IsOn(); });

        return fly;
    }

    protected override void UpdateRotatorAngle()
    {
        
    }

    protected override void UpdateModelPosition()
    {
        
    }

    protected override void UpdateRotatorRotation()
    {

    }
}
