/*
 * Snaps an object into a parent slot. Construct locks the parent, moves the object under the slot
 * without a visible jump, keeps its local z at or below zero and tweens position, rotation and
 * scale over 0.3 s. When the tweens finish or InstantFinalization runs, Finalization unlocks,
 * refreshes the bodies, calls the callback and requests the "IdleAfterSnap" model. Destruct
 * removes the frame registration.
 */
using System;
using UnityEngine;

/// <summary>
/// Use this class for inventory item dragging model, when you give object back to the inventory.
/// </summary>
public class StandardSnapPlacementModelParams : PlacementModelBaseParams
{
    public Transform Parent;

    public Vector3 LocalRotation;

    public bool InstantZet;

    public Vector3 LocalPosition;
    public Vector3 LocalScale;
    /// <summary>
    /// Called once from Finalization before the next model is requested; it may be null.
    /// </summary>
    public ActionDelegate ActionFinished;

    public StandardSnapPlacementModelParams(Transform parent, 
                                            Vector3 localPosition, 
                                            bool instantZet, 
                                            Vector3 localRotation,
                                            Vector3 localScale, 
                                            ActionDelegate actionFinished)
    {
        Parent = parent;
        LocalRotation = localRotation;
        InstantZet = instantZet;
        LocalPosition = localPosition;
        LocalScale = localScale;
        ActionFinished = actionFinished;
    }
}

/// <summary>
/// Use this class for inventory item dragging model, when you give object back to the inventory.
/// </summary>
public class StandardSnapPlacementModel : StandardDynamicPlacementModel
{
    #region Implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        // Finalization unlocks with the same hash-code key.
        m_Parent.LockBySession("Snap_" + GetHashCode());

        Vector3 position = GetTransform().position;

        var p = (StandardSnapPlacementModelParams)m_Parameters;

        GetTransform().parent = p.Parent;
        // The world position is written back after the parent change, so the tween starts from
        // where the object was.
        GetTransform().position = position;

        Vector3 lp = GetTransform().localPosition;
        // A positive local z is clamped to 0 and a negative one is kept; for example, z 2 becomes
        // 0.
        if (lp.z > 0)
        {
            lp.z = 0;
            GetTransform().localPosition = lp;
        }

        TweenAdaptive.Begin(GetTransform())
            .Stop()
            .LocalPosition(p.LocalPosition, 0.3f)
            .LocalRotation(p.LocalRotation, 0.3f)
            .LocalScale(GameObjectHelper.MulVector(p.LocalScale, Vector3.one), 0.3f, true)
            .FinishMethod(AllTweensFinished)
            .Go();

        FrameManager.Instance.Register("snap_" + GetHashCode());
    }

    protected override void AllTweensFinished()
    {
        Finalization();

        var p = (StandardSnapPlacementModelParams)m_Parameters;

        // Applied after Finalization has already run the callback and requested the next model.
        GetTransform().localPosition = p.LocalPosition;
    }

    protected void Finalization()
    {
        m_Parent.UnLockBySession("Snap_" + GetHashCode());

        RunChilds<PhysicsBody>((b) => { b.Refresh(); });

        var p = m_Parameters as StandardSnapPlacementModelParams;

        if (p != null && p.ActionFinished != null)
        {
            p.ActionFinished();
        }

        Run<BehaviourModelBase>((c) => { c.CreatePlacementModel("IdleAfterSnap", string.Empty, null); });
    }

    public override void InstantFinalization()
    {
        // Any exception here is swallowed, and the steps after the failing one are skipped; Finalization still runs.
        try
        {
            TweenAdaptive.Begin(GetTransform()).Stop();
            var p = (StandardSnapPlacementModelParams)m_Parameters;
            GetTransform().localPosition = p.LocalPosition;
            GetTransform().localEulerAngles = p.LocalRotation;
            GetTransform().localScale = GameObjectHelper.MulVector(p.LocalScale, Vector3.one);
        }
        catch (Exception)
        {
        }
        Finalization();
    }

    public override void Destruct()
    {
        base.Destruct();
        // Removes the frame entry that Construct added.
        FrameManager.Instance.Unregister("snap_" + GetHashCode());
    }
    #endregion
}
