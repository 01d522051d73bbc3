/*
 * Verlet dragging of the line that also returns the hook to its idle animation.
 */
using UnityEngine;

public class FishingLineDragPlacementModel : VerletDraggingPlacementModel
{
    public override void Construct()
    {
        base.Construct();

        m_Parent.GetComponent<FishingLogic>().PlayIdleAnimation();
    }
}
