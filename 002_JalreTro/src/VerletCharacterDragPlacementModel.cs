/*
 * Character drag model that keeps its base movement unchanged.
 */
using UnityEngine;

public class VerletCharacterDragPlacementModel : InputCharacterDraggingPlacementModel
{
    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        base.ProcessMovement(mousePosition, instant);
    }
}
