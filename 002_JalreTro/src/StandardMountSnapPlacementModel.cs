/*
 * Mounts an object into a slot. Construct locks the parent, sets the x and y rotation at once,
 * moves the object under the slot and tweens position, rotation and scale over 0.3 s. When the
 * tweens finish or InstantFinalization runs, Finalization unlocks, refreshes the physics bodies,
 * calls the callback and requests the "IdleAfterMount" model.
 */
using UnityEngine;

/// <summary>
/// Use this class for inventory item dragging model, when you give object back to the inventory.
/// </summary>
public class StandardMountSnapPlacementModelParams : PlacementModelBaseParams
{
    public Transform Parent;
    public Vector3 LocalRotation;

    public Vector3 LocalPosition;
    public Vector3 LocalScale;
    /// <summary>
    /// Called once from Finalization, before the next model is requested; it may be null.
    /// </summary>
    public ActionDelegate ActionFinished;

    public StandardMountSnapPlacementModelParams(Transform parent, 
                                                 Vector3 localPosition, 
                                                 Vector3 localRotation,
                                                 Vector3 localScale, 
                                                 ActionDelegate actionFinished)
    {
        Parent = parent;
        LocalRotation = localRotation;
        LocalPosition = localPosition;
        LocalScale = localScale;
        ActionFinished = actionFinished;
    }
}

/// <summary>
/// Use this class for inventory item dragging model, when you give object back to the inventory.
/// </summary>
public class StandardMountSnapPlacementModel : StandardDynamicPlacementModel
{
    #region Implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        // Finalization unlocks with the same hash-code key.
        m_Parent.LockBySession("Mount_" + GetHashCode());

        var p = (StandardMountSnapPlacementModelParams)m_Parameters;

        // The x and y Euler angles jump to their targets at once, so the tween only has to turn z.
        FastRotation(p.LocalRotation);
        // Setting the parent keeps the world pose, so the tween starts from where the object was.
        GetTransform().parent = p.Parent;

        // The tween keeps the current local z. For example, target (1,2,5) with local z -0.3
        // tweens to (1,2,-0.3).
        TweenAdaptive.Begin(GetTransform())
            .Stop()
            .LocalPosition(GameObjectHelper.SetZ(p.LocalPosition, GetTransform().localPosition.z), 0.3f)
            .LocalRotation(p.LocalRotation, 0.3f)
            .LocalScale(GameObjectHelper.MulVector(p.LocalScale, Vector3.one), 0.3f, true)
            .FinishMethod(AllTweensFinished)
            .Go();

        FrameManager.Instance.Register("snap_mount_" + GetHashCode());
    }

    protected void FastRotation(Vector3 rotation)
    {
        Vector3 euAns = GetTransform().localEulerAngles;
        euAns.x = rotation.x;
        euAns.y = rotation.y;
        GetTransform().localEulerAngles = euAns;
    }

    protected override void AllTweensFinished()
    {
        Finalization();

        var p = (StandardMountSnapPlacementModelParams)m_Parameters;

        // Applied after Finalization, this puts the exact target, z included, over the z kept
        // during the tween.
        GetTransform().localPosition = p.LocalPosition;
    }

    protected void Finalization()
    {
        m_Parent.UnLockBySession("Mount_" + GetHashCode());

        RunChilds<PhysicsBody>((b) => { b.Refresh(); });

        var p = (StandardMountSnapPlacementModelParams)m_Parameters;

        if (p != null && p.ActionFinished != null)
        {
            p.ActionFinished();
        }

        // Requested after the callback has run.
        Run<BehaviourModelBase>((c) => { c.CreatePlacementModel("IdleAfterMount", string.Empty, null); });
    }

    public override void InstantFinalization()
    {
        // Stopping first keeps the tween from later overwriting the target values or firing
        // AllTweensFinished again.
        TweenAdaptive.Begin(GetTransform()).Stop();
        var p = (StandardMountSnapPlacementModelParams)m_Parameters;
        
        GetTransform().localPosition = p.LocalPosition;
        GetTransform().localEulerAngles = p.LocalRotation;
        GetTransform().localScale = GameObjectHelper.MulVector(p.LocalScale, Vector3.one);
        Finalization();
    }

    public override void Destruct()
    {
        base.Destruct();
        // Removes the frame entry that Construct added.
        FrameManager.Instance.Unregister("snap_mount_" + GetHashCode());
    }
    #endregion
}
