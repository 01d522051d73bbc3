/*
 * Drives the ship while the player drags it horizontally. The pointer's per-call X movement is
 * added to the smoothed position. The target is clamped so the ship can't go past its starting
 * point on the shore side. The position then eases toward that target at a capped speed. The
 * pointer delta is stored as the behaviour model's inertion, which the sail models read as their
 * starting velocity. Dragging beyond 1.5 units triggers sail-out. Ending the drag without that
 * hands over to a sail-in model.
 */
using UnityEngine;

public class ShipDragPlacementModel : StandardStaticdraggingPlacementModel
{
	protected Vector3 m_PositionTarget;
	protected Vector3 m_Position;
	protected Vector3 m_PrevPosition;

	public override void Construct()
	{
		base.Construct();
		// Position and target start equal so the first MoveTowards call doesn't jump.
		m_Position = m_PositionTarget = GetTransform().position;
	}

	public override void InputActionDown(Vector2 worldPos, int index)
	{
		base.InputActionDown(worldPos, index);
		m_StartDragPosition =  worldPos;
		m_PrevPosition = m_StartDragPosition;
	}

	protected override void ProcessMovement(Vector3 mousePosition, bool instant)
	{
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		// Pointer movement since the last call, kept as inertion so a release carries momentum
		// into the next model.
		Vector3 delta = mousePosition - m_PrevPosition;
		m_PrevPosition = mousePosition;

		parentBehaviourModel.SetInertion(delta.x);

		// m_StartDragPosition is reset every call, so moveDelta is an increment, not the distance
		// since the press.
		Vector2 moveDelta = (Vector2)mousePosition - m_StartDragPosition;
		m_StartDragPosition = (Vector2)mousePosition;

        m_PositionTarget = m_Position + new Vector3(moveDelta.x, 0, 0);
        
        // Right-facing ships may only move right of their initial X, left-facing ones only left.
        // For example, initial x 0 and a right-facing target of -0.4 becomes 0.
        if (parentBehaviourModel.IsRightDirection())
        {
            m_PositionTarget.x = Mathf.Max(m_PositionTarget.x, parentBehaviourModel.GetInitialPosition().x);
        }
        else
        {
            m_PositionTarget.x = Mathf.Min(m_PositionTarget.x, parentBehaviourModel.GetInitialPosition().x);
        }
		
        // At most 15 units per second; at 60 fps that is 0.25 per frame.
        m_Position = Vector3.MoveTowards(m_Position, m_PositionTarget, 15.0f * Time.deltaTime);

		GetTransform().position = m_Position;
		
		// 0.03 is the same threshold the sail models use for raising the anchor and sails.
		float sailed = Mathf.Abs(parentBehaviourModel.GetInitialPosition().x - m_Position.x);
		RunChilds<ShipMoving>(delegate(ShipMoving s) { s.Sailing(sailed > 0.03f); });

		if (sailed > 1.5f)
		{
			RunChilds<ShipMoving>(delegate(ShipMoving s) { s.SailOut(); });
		}
	}

	public override void InstantFinalization()
	{
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		parentBehaviourModel.SetInertion(0);
		m_Parent.UnLockForced();
		// Not fast and rope on; mouseRelease false makes the sail-in model take its session lock.
		parentBehaviourModel.CreatePlacementModel("SailIn", string.Empty, new ShipSailInPlacementModelParams(false, true, false));
	}
}
