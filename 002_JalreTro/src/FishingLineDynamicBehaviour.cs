/*
 * Holds the fishing line's states as named placement models, plus the transforms they read: ground
 * and water levels and the hook collider. Other code switches the state by name through
 * CreatePlacementModel.
 */
using UnityEngine;

public class FishingLineDynamicBehaviour : StandardStaticBehaviourModel
{
    [SerializeField]
    protected Transform m_Origin;
    [SerializeField]
    protected float m_Distance;
    [SerializeField]
    protected Transform[] m_ControllerTransforms;
    [SerializeField]
    protected Transform m_WaterLevel;
    [SerializeField]
    protected Transform m_GroundLevel;
    [SerializeField]
    protected DynamicVerletSystem m_System;
    [SerializeField]
    protected PhysicsBody m_Collider;

    protected override void Init()
    {
        base.Init();

        // Only the drag state gets parameters: the origin, the distance and the controller
        // transforms for verlet dragging.
        Add("InputDown", typeof(FishingLineDragPlacementModel), new VerletDraggingPlacementModelParams(m_Origin, m_Distance,
            m_ControllerTransforms));
        Add("PostDrag", typeof(FishingLinePostDragPlacementModel));
        Add("GroundIdle", typeof(FishingLineIdlePlacementModel));
        Add("WaterIdle", typeof(FishingLineWaterPlacementModel));
        Add("SnappedFish", typeof(FishingLineSnappedPlacementModel));
    }

    public PhysicsBody GetCollider()
    {
        return m_Collider;
    }

    public Transform GetGroundLevelTransform()
    {
        return m_GroundLevel;
    }

    public Transform GetWaterLevelTransform()
    {
        return m_WaterLevel;
    }

    public override void PostLoad()
    {
        CreatePlacementModel("GroundIdle");

        // After a load the line starts on the ground, and the verlet system is turned off and back
        // on to restart it.
        m_System.SetActivity(false);
        m_System.SetActivity(true);
    }
}
