/*
 * Click capsule whose unset endpoints default to its own object. It reports the owning part object
 * as its collision root.
 */
using UnityEngine;

public class CompositorClickPhysicsCapsule : PhysicsCapsule
{
	public override void Start()
	{
		// Both ends are set before base.Start runs; if neither is assigned, both ends are this
		// object.
		if ((Object)m_AObject == (Object)null)
		{
			m_AObject = ((Component)this).gameObject;
		}
		if ((Object)m_BObject == (Object)null)
		{
			m_BObject = ((Component)this).gameObject;
		}
		base.Start();
	}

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
