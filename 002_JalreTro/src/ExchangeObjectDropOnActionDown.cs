/*
 * Drops one randomly chosen ready item on press; nothing happens when no creator is ready.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExchangeObjectDropOnActionDown : InteractableObject
{
	[SerializeField] protected ExchangeObjectInstanceCreator[] m_Objects;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		List<ExchangeObjectInstanceCreator> readyObjects = new List<ExchangeObjectInstanceCreator>();
		foreach (var item in m_Objects)
		{
			if (item.IsReady())
			{
				readyObjects.Add(item);
			}
		}
		if (readyObjects.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, and the modulo maps the draw onto
			// 0 to Count-1.
			readyObjects[Random.Range(0, 1000000) % readyObjects.Count].DropItem();
		}
	}
}
