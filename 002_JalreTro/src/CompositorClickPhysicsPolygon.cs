/*
 * Click polygon that reports the owning part object as its root, or itself when there is none;
 * snappers convert it after snapping.
 */
using UnityEngine;

public class CompositorClickPhysicsPolygon : PhysicsPolygon
{
	public override GameObject GetRoot()
	{
		ObjectBase objectBase = InteractableObject.StaticGetParentObject(base.transform);
		if ((Object)objectBase != (Object)null)
		{
			return ((Component)objectBase).gameObject;
		}
		return ((Component)this).gameObject;
	}
}
