/*
 * A snap variant that reuses the base snap setup but then replaces its tween with one that changes
 * only rotation and scale. The object therefore keeps the local position it had after moving under
 * the slot. The In value is stored with the parameters.
 */
using UnityEngine;

public class StandardSnapJumpyInPlacementModelParams : StandardSnapPlacementModelParams
{
    /// <summary>
    /// offset in going in
    /// </summary>
    public float In;
    
    public StandardSnapJumpyInPlacementModelParams(UnityEngine.Transform parent,
                                                   Vector3 localPosition,
                                                   Vector3 localRotation,  
                                                   Vector3 localScale,
                                                   ActionDelegate actionFinished,
                                                   float inY)
        : base(parent, localPosition, false, localRotation, localScale, actionFinished)
    {
        In = inY;
    }
}

/// <summary>
/// control jumpy behavior class.
/// </summary>
public class StandardSnapJumpyInPlacementModel : StandardSnapPlacementModel
{
    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        // The base snap locks the parent, moves the object under the slot, clamps its local z and
        // registers a frame entry. Its tween is then stopped by the Stop below.
        base.Construct();

        var p = (StandardSnapPlacementModelParams)m_Parameters;

        TweenAdaptive.Begin(GetTransform())
            .Stop()
            .LocalRotation(p.LocalRotation, 0.3f)
            .LocalScale(GameObjectHelper.MulVector(p.LocalScale, Vector3.one), 0.3f, true)
            .FinishMethod(AllTweensFinished)
            .Go();
    }

    protected override void AllTweensFinished()
    {
        // Unlike the base, no exact local position is set after finalizing.
        Finalization();
    }

    public override void InstantFinalization()
    {
        // Instant finalization still jumps to the full target, position included.
        TweenAdaptive.Begin(GetTransform()).Stop();
        var p = (StandardSnapPlacementModelParams)m_Parameters;
        GetTransform().localPosition = p.LocalPosition;
        GetTransform().localEulerAngles = p.LocalRotation;
        GetTransform().localScale = GameObjectHelper.MulVector(p.LocalScale, Vector3.one);
        Finalization();
    }
    #endregion
}
