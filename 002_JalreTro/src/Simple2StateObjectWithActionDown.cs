/*
 * A two-state object that flips on or off with every press, never silently.
 */
using UnityEngine;

public class Simple2StateObjectWithActionDown : Simple2StatesObject
{
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		SetOn(!m_On, false);
	}
}
