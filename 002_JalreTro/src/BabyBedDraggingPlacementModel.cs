/*
 * Dragging the bed stops its rocking and straightens it.
 */
using UnityEngine;


public class BabyBedDraggingPlacementModel : StandardDraggingPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        (m_Parent as BabyBedBehaviourModel).Drag();
    }
}
