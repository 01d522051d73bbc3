/*
 * Goal gate: HitMade adds one goal to m_Table for the side chosen by m_Right.
 */
using UnityEngine;

public class PandoraBallGatesMarker : PandoraBallMarker
{
	[SerializeField] protected PandoraBallNumberTable m_Table;
	[SerializeField] protected bool m_Right;

	public void HitMade() {
		m_Table.AddGoal(m_Right);
	}
}
