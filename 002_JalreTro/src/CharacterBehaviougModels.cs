/*
 * Builds behaviour models by pairing string keys with placement model types through Add in each
 * constructor. Several keys share a type: IdleAfterMountOrSnap, IdleAfterMount and IdleAfterSnap
 * use one model, and IdleGround, IdlePool and Stand another. The Leviathan variant adds only
 * InputDown and Selector to its base, and the primitive one only InputDown, Selector and a
 * standard IdlePool.
 */
using UnityEngine;

public class CharacterBehaviourModel : StandardDynamicBehaviourModel
{
    public CharacterBehaviourModel() : base()
    {
        Add("InputDown", typeof(InputCharacterDraggingPlacementModel));
        Add("Selector", typeof(CharacterSelectorPlacementModel));
        Add("Snap", typeof(CharacterSnapPlacementModel));
        Add("IdleAfterMountOrSnap", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleAfterMount", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleAfterSnap", typeof(CharacterIdleAfterMountOrSnapPlacementModel));
        Add("IdleGround", typeof(CharacterIdleStandingPlacementModel));
        Add("IdlePool", typeof(CharacterIdleStandingPlacementModel));
        Add("IdleOcean", typeof(CharacterIdleOceanPlacementModel));
        Add("IdleClouds", typeof(CharacterIdleCloudsPlacementModel));
        Add("BallCatching", typeof(UniversalCatchPlacementModel));
        Add("Stand", typeof(CharacterIdleStandingPlacementModel));
    }
}

public class LeviathandCharacterBehaviourModel : LeviathanInertionBehaviourModel
{
    public LeviathandCharacterBehaviourModel()
    {
        Add("InputDown", typeof(LeviathanInertionDragCharacterDragPlacementModel));
        Add("Selector", typeof(CharacterSelectorPlacementModel));
    }
}

public class PrimitiveCharacterBehaviourModel : StandardDynamicBehaviourModel
{
    public PrimitiveCharacterBehaviourModel() : base()
    {
        Add("InputDown", typeof(InputCharacterDraggingPlacementModel));
        Add("Selector", typeof(CharacterSelectorPlacementModel));
        Add("IdlePool", typeof(StandardIdlePlacementModel));
    }
}
