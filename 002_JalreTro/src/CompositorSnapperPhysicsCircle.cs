/*
 * Snapper circle that reports the owning part object as its root, or its own object when there is
 * none.
 */
using UnityEngine;

public class CompositorSnapperPhysicsCircle : CompositorConnectionPhysicsCircle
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
