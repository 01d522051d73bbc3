/*
 * Registers VerletDraggingPlacementModel for InputDown, passing the inspector's origin, distance
 * and controller transforms as its parameters.
 */
using UnityEngine;

public class VerletDynamicBehaviourModel : StandardStaticBehaviourModel
{
    [SerializeField]
    protected Transform m_Origin;
    [SerializeField]
    protected float m_Distance;
    [SerializeField]
    protected Transform[] m_ControllerTransforms;

    protected override void Init()
    {
        base.Init();
        Add("InputDown", typeof(VerletDraggingPlacementModel), new VerletDraggingPlacementModelParams(m_Origin, m_Distance, m_ControllerTransforms));
    }
}
