/*
 * Maps placement-model keys to the spider's own models: drag, return, ground idle and animation.
 * After loading, it goes straight into IdleGround. It exposes the serialized interval and down
 * distance.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpiderDynamicBehaviourModel : StandardStaticBehaviourModel
{
    [SerializeField] protected float m_DownDistance;
    [SerializeField] protected float m_Interval = 1;

    public SpiderDynamicBehaviourModel()
    {
        Add("InputDown", typeof(SpiderDragPlacementModel));
        Add("PostDrag", typeof(SpiderReturnPlacementModel));
        Add("IdleGround", typeof(SpiderIdlePlacementModel));
        Add("Animation", typeof(SpiderAnimationPlacementModel));
    }

    public override void PostLoad()
    {
        // skip idle ground part, just apply it immediately - considering it's initial state.
        CreatePlacementModel("IdleGround");
    }

    public float GetInterval()
    {
        return m_Interval;
    }

    public float GetDownDistance()
    {
        return m_DownDistance;
    }
}
