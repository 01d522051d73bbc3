/*
 * Drag state that records pointer movement as inertia. Each InputActionStay sets the inertia
 * vector to the pointer's move since the previous call, so on release the last frame's delta
 * becomes the throw that the Gravity and AutoFly models continue.
 */
using UnityEngine;

public class LeviathanInertionDragPlacementModel : StandardDraggingPlacementModel
{
    protected Vector2 m_PositionForInertion;

    public override void Construct()
    {
        base.Construct();

        var m = (LeviathanInertionBehaviourModel)m_Parent;

        m.SetFlyMode(m.MustFly());
    }

    public override void Destruct()
    {
        base.Destruct();

        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(false);
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        base.InputActionDown(worldPos, index);

        m_PositionForInertion = worldPos;
    }

    public override void InputActionStay(Vector2 worldPos)
    {
        base.InputActionStay(worldPos);

        Vector2 dp = worldPos - m_PositionForInertion;

        m_PositionForInertion = worldPos;

        ((LeviathanInertionBehaviourModel)m_Parent).SetInertionVector(dp);
    }
}
