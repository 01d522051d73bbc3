/*
 * Maps placement-model names to types for CreatePlacementModel and the calls' placement names, and
 * holds the auto-flight inertia and an activity flag. Several names share one type: "AutoFly",
 * "DirectHouses" and "DirectGates" all fly to a centre, and "PostDragIdle" and "Stand" both use
 * gravity.
 */
using UnityEngine;
public class ColorDragonBehaviourModel : CharacterBehaviourModel
{
    public ColorDragonBehaviourModel()
    {
        Add("InputDown", typeof(ColorDragonInputPlacementModel));
        // Snap and release create "PostDrag", which at once replaces itself with "PostDragFly" or
        // "PostDragIdle".
        Add("PostDrag", typeof(ColorDragonPostDragPlacementModel2));
        Add("Snap", typeof(ColorDragonSnapPlacementModel));
        Add("IdleAfterSnap", typeof(ColorDragonAfterMountOrSnapPlacementModel));
        Add("PostDragIdle", typeof(ColorDragonGravityPlacementModel));
        Add("PostDragFly", typeof(DragonPostDragPlacementModel));
        Add("IdleGround", typeof(ColorDragonGroundIdlePlacementModel));
        Add("IdleGroundIdle", typeof(ColorDragonGroundIdlePlacementModel));
        Add("IdleGroundFly", typeof(ColorDragonFlyIdlePlacementModel));
        Add("IdleClouds", typeof(ColorDragonIdleSandPlacementModel));
        Add("AutoFly", typeof(ColorDragonCenterAutoFlyPlacementModel));
        Add("DirectHouses", typeof(ColorDragonCenterAutoFlyPlacementModel));
        Add("DirectGates", typeof(ColorDragonCenterAutoFlyPlacementModel));
        Add("Stand", typeof(ColorDragonGravityPlacementModel));
        Add("BallCatching", typeof(UniversalCatchPlacementModel));
    }
    /// <summary>
    /// Drift carried from frame to frame by ColorDragonCenterAutoFlyPlacementModel, which adds it
    /// to the position and stores back 0.95 of the last movement.
    /// </summary>
    protected Vector2 m_Velocity;
    protected ColorDragonHands m_Hands;
    protected bool m_AutoMoreActive = true;
    public bool IsMoreActiveOnAuto()
    {
        return m_AutoMoreActive;
    }
    public void SetMoreActiveOnAuto(bool m)
    {
        m_AutoMoreActive = m;
    }
    public void SetVelocity(Vector2 v)
    {
        m_Velocity = v;
    }
    public Vector2 GetVelocity()
    {
        return m_Velocity;
    }
}
