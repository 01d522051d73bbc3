/*
 * Moves the dragged object by pointer deltas between calls and moves a list of extra transforms
 * with it, forwarding press, hold and release to their InteractableObject components. Its
 * parameters come from VerletDraggingPlacementModelParams, built by VerletDynamicBehaviourModel,
 * which also supply an origin and radius that bound the camera target. Construct locks the parent
 * under a per-finger session name and registers with FrameManager, and DestroyDragObject is
 * overridden with nothing.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class VerletDraggingPlacementModel : StandardDraggingPlacementModel
{
    public override void Construct()
    {
        DraggingPlaceModelParams dparams = (DraggingPlaceModelParams)m_Parameters;
        // Session key is built from the finger index, so finger 0 gives Drag_Input_0.
        m_Parent.LockBySession("Drag_Input_" + dparams.FingerIndex);
        FrameManager.Instance.Register("object_drag_" + GetHashCode());
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        // Anchor for the first delta in ProcessMovement.
        m_StartDragPosition = worldPos;
        // Down goes to this object's InteractableObjects, then to each extra transform's; base
        // InputActionDown is not called.
        Run<InteractableObject>((c) => c.ActionDown(worldPos, index));

        VerletDraggingPlacementModelParams cparams = (VerletDraggingPlacementModelParams)m_CtrParameters;
        if (cparams.m_Transforms != null)
        {
            foreach (var ttr in cparams.m_Transforms)
            {
                AdvancedMonoBehaviour.StaticRun<InteractableObject>(ttr, (c) => c.ActionDown(worldPos, index));
            }
        }
    }

    public override void InputActionStay(Vector2 worldPos)
    {
        // Hold and release call base first, then repeat for each extra transform.
        base.InputActionStay(worldPos);
        VerletDraggingPlacementModelParams cparams = (VerletDraggingPlacementModelParams)m_CtrParameters;
        if (cparams.m_Transforms != null)
        {
            foreach (var ttr in cparams.m_Transforms)
            {
                AdvancedMonoBehaviour.StaticRun<InteractableObject>(ttr, (c) => c.ActionStay(worldPos));
            }
        }
    }

    public override void InputActionUp(Vector2 worldPos)
    {
        base.InputActionUp(worldPos);
        VerletDraggingPlacementModelParams cparams = (VerletDraggingPlacementModelParams)m_CtrParameters;
        if (cparams.m_Transforms != null)
        {
            foreach (var ttr in cparams.m_Transforms)
            {
                AdvancedMonoBehaviour.StaticRun<InteractableObject>(ttr, (c) => c.ActionUp(worldPos));
            }
        }
    }

    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        Vector2 movedToPosition = mousePosition;
        // Delta since the previous call, after which the anchor advances, so a pointer moving from
        // (1,1) to (1.5,1) shifts everything by (0.5,0) while z stays unchanged.
        Vector2 dragDelta = movedToPosition - m_StartDragPosition;
        m_StartDragPosition = movedToPosition;

        Vector3 current = GetTransform().position + (Vector3)dragDelta;
        GetTransform().position = current;

        VerletDraggingPlacementModelParams cparams = (VerletDraggingPlacementModelParams)m_CtrParameters;
        if (cparams.m_Transforms != null)
        {
            foreach (var ttr in cparams.m_Transforms)
            {
                current = ttr.position + (Vector3)dragDelta;
                ttr.position = current;
            }
        }
    }

    protected override void DestroyDragObject()
    {
    }

    protected override void MoveCamera(Vector3 worldPos)
    {
        // With other parameter types the target passes through unchanged; here it is clamped to
        // m_Distance around m_Origin in x and y, keeping its z, so origin (0,0), distance 5 and
        // target (10,0) give (5,0).
        if (m_CtrParameters is VerletDraggingPlacementModelParams)
        {
            VerletDraggingPlacementModelParams cparams = (VerletDraggingPlacementModelParams)m_CtrParameters;
            Vector2 dis = worldPos - cparams.m_Origin.position;
            if (dis.magnitude > cparams.m_Distance)
            {
                worldPos = GameObjectHelper.SetZ(cparams.m_Origin.position + (Vector3)(dis.normalized * cparams.m_Distance), worldPos.z);
            }          
        }
        
        base.MoveCamera(worldPos);
    }
}

/// <summary>
/// Carries the camera origin and radius and the transforms moved with the drag; a null transform
/// array is skipped everywhere.
/// </summary>
public class VerletDraggingPlacementModelParams : PlacementModelBaseParams
{
    public Transform m_Origin;
    public float m_Distance;
    public Transform[] m_Transforms;

    public VerletDraggingPlacementModelParams(Transform o, float d, Transform[] transforms)
    {
        m_Origin = o;
        m_Distance = d;
        m_Transforms = transforms;
    }
}
