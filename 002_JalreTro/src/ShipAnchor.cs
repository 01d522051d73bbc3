/*
 * Pressing the anchor calls OnAnchor on the ShipMoving assigned in the inspector.
 */
using UnityEngine;

public class ShipAnchor : InteractableObject
{
	[SerializeField]
	protected ShipMoving m_Ship;
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		m_Ship.OnAnchor();
	}
}
