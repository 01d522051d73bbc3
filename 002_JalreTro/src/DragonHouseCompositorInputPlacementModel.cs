/*
 * Resets the dragged object's local scale to one before the base cleanup.
 */
using UnityEngine;

public class DragonHouseCompositorInputPlacementModel : CompositorObjectDraggingPlacementModel
{
	public override void Destruct()
	{
		GetTransform().localScale = Vector3.one;
		base.Destruct();
	}
}
