/*
 * Each press on the doors flips their on state, not silently.
 */
using UnityEngine;

public class PlaygroundDoors : AnimatedDoors
{
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		SetOn(!m_On, false);
	}
}
