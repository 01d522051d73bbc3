/*
 * When a real part starts being dragged, asks the composition to put a template of the same view
 * type in its place, passing the part as the old object.
 */
using UnityEngine;

public class DragonCompositorInputPlacementModel : CompositorObjectDraggingPlacementModel
{
	public override void Construct()
	{
		base.Construct();
		((DragonComposition)((DragonCompositorObjectBehaviourModel)m_Parent).GetCompositor().GetComposition()).RecreatePart(m_Parent, ((Component)m_Parent).GetComponent<DragonObjectType>().GetObjectType());
	}
}
