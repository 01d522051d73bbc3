/*
 * Puts the character into fly mode while it is dragged if MustFly says so, and turns fly mode off
 * when the drag ends. Each drag frame passes the pointer's movement since the previous frame as
 * the inertia vector. For example, pressing at (1,1) and then moving to (1.5,1) gives (0.5,0).
 */
using UnityEngine;

public class LeviathanInertionDragCharacterDragPlacementModel : InputCharacterDraggingPlacementModel
{
    protected Vector2 m_PositionForInertion;

    public override void Construct()
    {
        base.Construct();
        LeviathanInertionBehaviourModel model = (LeviathanInertionBehaviourModel)m_Parent;
        model.SetFlyMode(model.MustFly());
    }

    public override void Destruct()
    {
        base.Destruct();
        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(false);
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        base.InputActionDown(worldPos, index);
        // Saving the press point makes the first stay frame measure from where the drag began.
        m_PositionForInertion = worldPos;
    }

    public override void InputActionStay(Vector2 worldPos)
    {
        base.InputActionStay(worldPos);
        Vector2 c = worldPos - m_PositionForInertion;
        m_PositionForInertion = worldPos;
        ((LeviathanInertionBehaviourModel)m_Parent).SetInertionVector(c);
    }
}
