/*
 * A dragging model that uses the object itself as the drag parent. On input down it only forwards
 * to InteractableObject components, and its input-dragging registration and drag-object
 * destruction do nothing.
 */
using UnityEngine;

public class StandardStaticdraggingPlacementModel : StandardDraggingPlacementModel
{
	protected override GameObject CreateDragParent(string type)
	{
		return GetTransform().gameObject;
	}

	public override void InputActionDown(Vector2 worldPos, int index)
	{
		Run<InteractableObject>((InteractableObject c) => { c.ActionDown(worldPos, index); });
	}

	protected override void RegisterInputDragging()
	{
	}

	protected override void DestroyDragObject()
	{
	}
}
