/*
 * Once dragging ends, asks the dragon's logic to pick its next action.
 */
using UnityEngine;

public class SnakeDragonPostDragPlacementModel : PlacementModelBase
{
    public override void Construct()
    {
        m_Parent.Run<SnakeDragonLogic>(s => s.StartNewAction());
    }
}
