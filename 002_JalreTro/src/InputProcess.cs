/*
 * Routes each pointer to either an object drag or a camera pan. MouseDown ray-tests the touch
 * point against clickable and blocking physics bodies, front to back, and asks the first clickable
 * root for a placement model. A model is kept in the slot for that pointer index, so later hold
 * and up events reach it, while pointers with no model fall through to CameraDragInputs. The
 * force-up methods end every model either at once or through its normal release path, and
 * ForcedUpSoft ends only those under a given transform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputProcess : InputProcessBase
{
    public static InputProcess Instance;

    /// <summary>
    /// One slot per pointer index, so an index must be between 0 and 9.
    /// </summary>
    protected PlacementModelBase[] m_PlacementModels = new PlacementModelBase[10];

    public void Awake()
    {
        this.InstanceStart(ref Instance);
        m_Drag = new CameraDragInputs();
    }
    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    /// <summary>
    /// Uses the ray origin as the world point; without a camera controller the raw screen point is
    /// passed on.
    /// </summary>
    protected override Vector3 ScreenPointToRay(Vector3 p)
    {
        if (CameraControll.Instance == null)
            return p;
        return CameraControll.Instance.ScreenPointToRay(p).origin;
    }

    protected override void StopCameraInertion()
    {
        if (CameraControll.Instance == null)
            return;
        CameraControll.Instance.Run((CameraMoverBase m) =>
        {
            m.StopCameraInertion();
        });
    }

    /// <summary>
    /// The base call releases any earlier drag for this index and starts a camera drag.
    /// ForceObjectDown ends that drag again if it picks an object.
    /// </summary>
    public override void MouseDown(int index, Vector3 worldPos)
    {
        base.MouseDown(index, worldPos);
        if (CameraControll.Instance == null)
            return;
        CameraControll.Instance.RefreshMomentalPhysics();

        // For each body type, a temporary simulation zone is added around the point, ray-tested
        // and then removed, so only the click moment adds zones.
        var s = new PhysicsSimulationZone(worldPos, 3, PhysicsBodyType.Click);
        s = PhysicsBroadphase.Instance.AddSimulationZone(s);
        var colliders = PhysicsBroadphase.Instance.Ray(worldPos, PhysicsBodyType.Click);
        PhysicsBroadphase.Instance.RemoveSimulationZone(s);


        s = new PhysicsSimulationZone(worldPos, 3, PhysicsBodyType.InteractionBlock);
        s = PhysicsBroadphase.Instance.AddSimulationZone(s);
        colliders.AddRange(PhysicsBroadphase.Instance.Ray(worldPos, PhysicsBodyType.InteractionBlock).ToArray());
        PhysicsBroadphase.Instance.RemoveSimulationZone(s);

        
        //sorting
        colliders.Sort((PhysicsBody e1, PhysicsBody e2) =>
        {
            var v1 = e1.transform.position;
            return v1.z.CompareTo(e2.transform.position.z);
        });


        // Bodies are walked in ascending z. The first blocking body stops the search, so anything
        // behind it cannot be picked, and the first root that accepts a placement model wins.
        foreach (var c in colliders)
        {
            if (c.GetBodyType() == PhysicsBodyType.InteractionBlock)
                break;

             GameObject go = c.GetRoot();
            if (ForceObjectDown(go, worldPos, index))
                return;
        }
        // If nothing was picked, ForceObjectDown has already registered this index, and ButtonDown
        // ignores an index that is already held, so a repeated call here changes nothing.
        m_Drag.ButtonDown(index, worldPos);
    }
    /// <summary>
    /// Releases whatever this index held, including its camera drag, before trying the object. An
    /// object that has only an InteractableObject gets a StandardPassInputBehaviourModel added so
    /// it can still be dragged. The offset, lock flag and speed of 30 are defaults unless the Run
    /// callback supplies them from a DynamicObject. On success the model is stored, logged and
    /// started, and the camera also pans if the model passes input through to it.
    /// </summary>
    public bool ForceObjectDown(GameObject obj, Vector3 worldPos, int index)
    {
        MouseUp(index, worldPos);
        var behaviourModel = obj.GetComponent<BehaviourModelBase>();
        if(behaviourModel == null && obj.GetComponent<InteractableObject>() != null)
        {
            behaviourModel = obj.AddComponent<StandardPassInputBehaviourModel>();
        }
        if (behaviourModel != null)
        {
            Vector2 offset = Vector2.zero;
            bool centrise = true;
            float dragSpeed = 30f;
            behaviourModel.Run((DynamicObject d) =>
            {
                offset = d.GetPickOffset();
                centrise = d.MustLockPickPosition();
                dragSpeed = d.GetDragSpeed();
            });
            var placementModel = behaviourModel.CreatePlacementModel("InputDown", "Input" + index, new DraggingPlaceModelParams( index, offset, centrise, dragSpeed));
            if (placementModel != null && !placementModel.IsDestructed())
            {
                m_PlacementModels[index] = placementModel;
                AnalyticsManager.LogActions("Down_" + placementModel.GetTransform().name);
                placementModel.InputActionDown(worldPos, index);
                if (placementModel.ByPassToCamera())
                {
                    m_Drag.ButtonDown(index, worldPos);
                }
                return true;
            }
        }

        m_Drag.ButtonDown(index, worldPos);
        return false;
    }
    /// <summary>
    /// The model's slot is cleared before the base call ends the camera drag for the same index.
    /// </summary>
    public override void MouseUp(int index, Vector3 worldPos)
    {
        if (m_PlacementModels[index] != null && !m_PlacementModels[index].IsDestructed())
        {
            m_PlacementModels[index].InputActionUp(worldPos);
            m_PlacementModels[index] = null;
        }
        base.MouseUp(index, worldPos);
    }
    public override void MouseHold(int index, Vector3 worldPos)
    {
        base.MouseHold(index, worldPos);
        if (m_PlacementModels[index] != null && !m_PlacementModels[index].IsDestructed())
        {
            m_PlacementModels[index].InputActionStay(worldPos);
        }

    }
    /// <summary>
    /// Ends every model at once through InstantFinalization, then drops all camera pointers.
    /// </summary>
    public override void ForceAllUpHard()
    {
        for (int i = 0; i < m_PlacementModels.Length; i++)
        {
            if (m_PlacementModels[i] != null && !m_PlacementModels[i].IsDestructed())
            {
                m_PlacementModels[i].InstantFinalization();
                m_PlacementModels[i] = null;
            }
        }

        base.ForceAllUpHard();
    }
    /// <summary>
    /// Goes through the normal release path with a zero position, unlike the hard variant.
    /// </summary>
    public override void ForceAllUpSoft()
    {
        for (int i = m_PlacementModels.ToArray().Length - 1; i >= 0; i--)
        {
            if (m_PlacementModels[i] != null && !m_PlacementModels[i].IsDestructed())
            {
                m_PlacementModels[i].InputActionUp(Vector3.zero);
                m_PlacementModels[i] = null;
            }
        }

        base.ForceAllUpSoft();
    }
    /// <summary>
    /// GetComponentsInChildren includes t itself, so models whose parent sits anywhere in t's
    /// hierarchy are released. Camera drags are left alone.
    /// </summary>
    public void ForcedUpSoft(Transform t)
    {
        for (int i = m_PlacementModels.ToArray().Length - 1; i >= 0; i--)
        {
            if (m_PlacementModels[i] != null && !m_PlacementModels[i].IsDestructed())
            {
                if(t.GetComponentsInChildren<BehaviourModelBase>().Contains(m_PlacementModels[i].GetParent()))
                {
                    m_PlacementModels[i].InputActionUp(Vector3.zero);
                    m_PlacementModels[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Returns the live array, so writes by callers change the slots used here.
    /// </summary>
    public PlacementModelBase[] GetPLacementModels()
    {
        return m_PlacementModels;
    }
}
