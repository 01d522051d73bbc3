/*
 * Leaves the object where it is and passes every down, stay and up input straight to its
 * InteractableObject components. It takes no lock, starts no tween and makes no model change.
 */
using UnityEngine;

public class StandardStaticPlacementModelBase : PlacementModelBase
{	
	public override void InputActionDown(Vector2 worldPos, int index)
	{
		Run<InteractableObject>((InteractableObject c) => { c.ActionDown(worldPos, index); });
	}
	public override void InputActionStay(Vector2 worldPos)
	{
		Run<InteractableObject>((InteractableObject c) => { c.ActionStay(worldPos); });
	}
	public override void InputActionUp(Vector2 worldPos)
	{
		Run<InteractableObject>((InteractableObject c) => { c.ActionUp(worldPos); });
	}
}
