/*
 * Emits rake particles on the grass only while the pointer is actually moving.
 */
using UnityEngine;

public class RakeOnGrass : LawnMoverInteractionComponent
{
    protected Vector3 m_Position;
    protected Vector3 m_NextPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        // Both positions start at the press point, so the first check sees no movement.
        m_NextPosition = m_Position = mousePosition;

        base.ActionDown(mousePosition, index);
    }
    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        m_NextPosition = mousePosition;
    }


    protected override void EmitionStay(bool emit)
    {
        // Only x and y count, because the Vector3 values convert to Vector2. Moving more than 0.01
        // since the last check passes the base request through, while a move of 0.005 forces
        // emission off.
        if(Vector2.Distance(m_NextPosition, m_Position) > 0.01f)
        {
            Emit(emit);
        }
        else
        {
            Emit(false);
        }
        m_Position = m_NextPosition;
    }
    protected override void Emit(bool e)
    {
        EmitParticles(e);
    }
}
