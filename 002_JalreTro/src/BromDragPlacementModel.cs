/*
 * Feeds inertion from the drag: each stay call passes the pointer displacement since the previous
 * call, and passes zero unless MustFly holds.
 */
using UnityEngine;

/// <summary>
/// Класс перетаскивания-броненосца - высчитывает и выдаёт вектор инерции
/// </summary>
public class BromDragPlacementModel : StandardDraggingPlacementModel
{
	protected Vector2 m_PositionForInertion;
	
	public override void InputActionDown(Vector2 worldPos, int index)
	{
		base.InputActionDown(worldPos, index);

		m_PositionForInertion = worldPos;
	}

	public override void InputActionStay(Vector2 worldPos)
	{
		base.InputActionStay(worldPos);
		// Example: moving from (1,2) to (1.5,2) gives (0.5,0).
		Vector2 currentInertion = worldPos - m_PositionForInertion;
		m_PositionForInertion = worldPos;
	
		var b = (BromBehaviourModel)m_Parent;
		if (b.MustFly())
		{
			b.SetInertionVector(currentInertion);
		}
		else
		{
			b.SetInertionVector(Vector2.zero);
		}
	}
}
