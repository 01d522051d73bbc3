/*
 * Keeps a picked object following one finger and then hands it on to the next model. Construct
 * locks the parent under a key built from the finger index, tweens the object to its drag rotation
 * and to unit scale, and registers a frame entry keyed by the hash code. InputActionDown moves the
 * object under a new per-drag folder and records where the finger and the object started.
 * InputActionStay eases the object toward its target each frame and scrolls the camera near the
 * screen edges. InputActionUp or InstantFinalization removes the folder, releases the lock and
 * asks the behaviour for the "PostDrag" model; Destruct removes the registrations.
 */
using System;
using UnityEngine;

/// <summary>
/// Standard dragging model. Keeps object under finger, and gives it to some room, when controller requires.
/// </summary>
public class StandardDraggingPlacementModel : StandardDynamicPlacementModel
{
    /// <summary>
    /// Centrising factor when object is picked.
    /// </summary>
    protected float m_CentrisingFactor;
    /// <summary>
    /// Current dragging relative offset to mouse.
    /// </summary>
    protected Vector2 m_DragOffsetCur;
    /// <summary>
    /// Start dragging position
    /// </summary>
    protected Vector2 m_StartDragPosition;
    /// <summary>
    /// Start dragging object position
    /// </summary>
    protected Vector2 m_StartDragObjectPosition;
    
    /// <summary>
    /// local parent to prevent besets of Sorting group
    /// </summary>
    protected GameObject m_DragParent;
    /// <summary>
    /// True between InputActionDown and InputActionUp; InstantFinalization reads it to send the
    /// missing ActionUp at m_LastPosition.
    /// </summary>
    protected bool m_Down;
    protected Vector2 m_LastPosition;

    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        var p = (DraggingPlaceModelParams)m_Parameters;

        // Finalization unlocks with the same "Drag_Input_" plus finger index key, so both strings
        // must stay identical.
        m_Parent.LockBySession("Drag_Input_" + p.FingerIndex);
        
        // Stays zero when no DynamicObject component runs the callback, so the object is then
        // tweened to no rotation.
        Vector3 rotation = Vector3.zero;
        
        Run<DynamicObject>((d) =>
        {
            rotation = d.GetDragRotation();
        });
        
        TweenAdaptive.Begin(GetTransform())
            .Stop()
            .LocalRotation(rotation, 0.3f)
            .LocalScale(Vector3.one, 0.3f, true)
            .FinishMethod(AllTweensFinished)
            .Go();

        // Destruct unregisters this same hash-code key.
        FrameManager.Instance.Register("object_drag_" + GetHashCode());
    }

    protected virtual GameObject CreateDragParent(string type)
    {
        var p = (DraggingPlaceModelParams)m_Parameters;
        // For example, a drag string of "Drag_120_local_" with finger 0 gives a folder named
        // "Drag_120_local_0".
        string dragFolderName = type + p.FingerIndex;
        var res = new GameObject();
        res.name = dragFolderName;
        res.transform.parent = DestinationManager.Instance.m_DraggingFolder;
        res.transform.localPosition = Vector3.zero;
        // The dragging folder's sorter is refreshed after each new child; DestroyDragObject
        // refreshes it again after removal.
        DestinationManager.Instance.m_DraggingFolder.GetComponent<DragObjectsSorter>().Refresh();
        return res;
    }

    public virtual string GetDragTypeString()
    {
        return "local_";
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        m_Down = true;
        
        m_LastPosition = worldPos;
        // Adding the current frame number keeps folder names from different drags apart, and the
        // suffix comes from the overridable GetDragTypeString.
        string dragString = "Drag_" + AdvancedTime.Instance.GetFrame().ToString() + "_" + GetDragTypeString();
        
        m_DragParent = CreateDragParent(dragString);
        // Setting Transform.parent keeps the world pose, so the object does not jump when it moves
        // under the new folder.
        GetTransform().parent = m_DragParent.transform;
        Vector2 localPositionOld = GetTransform().localPosition;
        // Casting to Vector2 sets local z to zero. The old local position was read first, so the
        // start position keeps its x and y.
        GetTransform().localPosition = (Vector2)GetTransform().localPosition;
        // ProcessMovement adds the finger's travel since this point to the object's start
        // position.
        m_StartDragPosition = worldPos;
        m_StartDragObjectPosition = localPositionOld;

        Run<InteractableObject>((c) => { c.ActionDown(worldPos, index); });
        Run<DynamicObject>((c) => { c.ObjectPick(); });

        RegisterInputDragging();
    }

    protected virtual void RegisterInputDragging()
    {
        RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().Register(GetHashCode().ToString(), this);
    }

    public override void InputActionStay(Vector2 worldPos)
    {
        m_LastPosition = worldPos;
        
        // Not instant, so the object eases toward the finger instead of jumping to it.
        ProcessMovement(worldPos, false);
        // Child physics bodies are refreshed after each move so that they match the new position.
        RunChilds<PhysicsBody>((c) => { c.Refresh(); });

        Run<InteractableObject>((c) => { c.ActionStay(worldPos); });

        MoveCamera(worldPos);
    }

    public override void InputActionUp(Vector2 worldPos)
    {
        m_Down = false;
        
        // DragFinished is skipped once the model is destructed, because Destruct has already
        // removed the folder.
        if (!IsDestructed())
        {
            DragFinished();
        }
        
        Run<InteractableObject>((c) => { c.ActionUp(worldPos); });
        // Runs after DragFinished has requested the "PostDrag" model, so it resolves whatever
        // model the behaviour holds after that request.
        Run<BehaviourModelBase>((b) =>
        {
            PlacementModelBase curModel = b.GetCurModel();
            
            if (curModel != null)
            {
                PostDragResolver dragResolver = curModel.GetPostDragResolver();
                
                if (dragResolver != null)
                {
                    dragResolver.ResolvePostDrag();
                }
            }
        });
        
        m_StartDragPosition = Vector3.zero;
    }

    protected void DragFinished()
    {
        Finalization();
    }

    protected virtual void DestroyDragObject()
    {
        // The null checks let both Finalization and Destruct call this; the second call does
        // nothing.
        if (m_DragParent != null && GetTransform() != null)
        {
            GetTransform().parent = null;
            GameObjectHelper.SafeDestroyObject(m_DragParent, false);
            DestinationManager.Instance.m_DraggingFolder.GetComponent<DragObjectsSorter>().Refresh();
            m_DragParent = null;
        }
    }

    protected virtual void Finalization()
    {
        DestroyDragObject();
        var p = (DraggingPlaceModelParams)m_Parameters;
        m_Parent.UnLockBySession("Drag_Input_" + p.FingerIndex);

        // Requested last, after the folder is gone and the lock is released.
        Run<BehaviourModelBase>((c) => { c.CreatePlacementModel("PostDrag", string.Empty, null); });
    }

    protected virtual void MoveCamera(Vector3 worldPos)
    {
        // Viewport coordinates run from 0 to 1 across the screen. The mover gets these coordinates
        // with a margin of 0.1.
        Vector3 onScreenPos = CameraControll.Instance.WorldToViewportPoint(worldPos);

        CameraControll.Instance.Run<CameraMoverBase>((m) => { m.ProcessDragToEgdes(onScreenPos, 0.1f); });
    }

    protected virtual void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        var p = (DraggingPlaceModelParams)m_Parameters;

        if (p.Centrise)
        {
            if (instant)
            {
                m_CentrisingFactor = 1f;
            }
            else
            {
                // Rises by 3 per second, so it reaches 1 after about a third of a second of
                // dragging.
                m_CentrisingFactor = Mathf.MoveTowards(m_CentrisingFactor, 1f, 3.0f * Time.deltaTime);
            }
        }

        float offsetDistance = Vector2.Distance(m_DragOffsetCur, p.Offset);
        // The step is ten times the remaining distance per second, so the offset slows as it
        // closes in. For example, a distance of 1 at a deltaTime of 0.02 gives a step of 0.2.
        m_DragOffsetCur = Vector2.MoveTowards(m_DragOffsetCur, p.Offset, (10f * offsetDistance) * Time.deltaTime);

        var dragDistance = (Vector2)mousePosition - m_StartDragPosition;
        var newPos = (Vector2)(m_StartDragObjectPosition + dragDistance);
        // Blends the relative position toward the finger itself. For example, finger start (0,0),
        // object start (2,1), finger now (1,0) and factor 0.5 give 0.5·(3,1)+0.5·(1,0) = (2,0.5).
        newPos = (1.0f - m_CentrisingFactor) * newPos + m_CentrisingFactor * (Vector2)mousePosition;
        newPos -= m_DragOffsetCur;
        
        Transform t = GetTransform();
        Vector2 oldPos = t.localPosition;
        
        if (instant)
        {
            t.localPosition = newPos;
        }
        else
        {
            // The move speed is scaled by the initial ortho size divided by the final ortho scale.
            // For example, 5 and 10 give k = 0.5, so the object moves at half of p.Speed.
            float k = CameraControll.Instance.GetInitialOrthoSize() / CameraControll.Instance.GetOrthoFinalScale();
            t.localPosition = Vector3.MoveTowards(oldPos, newPos, k * p.Speed * Time.deltaTime);
        }
    }

    public override void InstantFinalization()
    {
        // Without a parent the failure is logged and nothing is finalized.
        if (m_Parent == null)
        {
            AnalyticsManager.LogException(new Exception("Instant finalization parent == null"), "");
            return;
        }

        if (m_Down)
        {
            Run<InteractableObject>((c) =>
            {
                c.ActionUp(m_LastPosition);
            });
            m_Down = false;
        }

        // The pick-up tween is stopped so that it cannot keep changing the transform after the
        // hand-off.
        TweenAdaptive.Begin(GetTransform()).Stop();
        Finalization();

        // The model the behaviour holds after Finalization's request is finalized instantly as
        // well.
        PlacementModelBase model = m_Parent.GetCurModel();
        if (model != null)
        {
            model.InstantFinalization();
        }
    }

    public override void Destruct()
    {
        base.Destruct();
        DestroyDragObject();
        RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().Unregister(GetHashCode().ToString());
        FrameManager.Instance.Unregister("object_drag_" + GetHashCode());
    }
    #endregion

    /// <summary>
    /// Shifts the object by the given amount in local space and keeps z; for example, (0.5,0) moves
    /// it half a unit along x.
    /// </summary>
    public virtual void Displace(Vector2 displace)
    {
        Transform t = GetTransform();

        Vector3 cur = t.localPosition;
        
        cur += (Vector3)displace;
        
        t.localPosition = cur;
    }

    protected override void AllTweensFinished()
    {
        // Polygons are converted before the bodies are refreshed, so the refresh uses the
        // converted shapes.
        AdvancedMonoBehaviour.StaticRunChilds(GetTransform(), (PhysicsPolygon b) => { b.ConvertPolygon(); });
        AdvancedMonoBehaviour.StaticRunChilds(GetTransform(), (PhysicsBody b) => { b.Refresh(); });
    }
}
