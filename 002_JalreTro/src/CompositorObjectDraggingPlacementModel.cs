/*
 * Placement model that runs while a decorative part is being dragged. On start it registers the
 * part with the composition and shows the part's snap markers. It then resets the part's small
 * animators, marks it as dragging and tells the compositor which part type is active, so the
 * colour selector follows the held part. On end it unregisters the part and hides the markers
 * again.
 */
using UnityEngine;

public class CompositorObjectDraggingPlacementModel : StandardDraggingPlacementModel
{
	public override void Construct()
	{
		// Releases any held input first, before the drag setup runs.
		InputProcess.Instance.ForceAllUpSoft();
		CompositorObjectBehaviourModel cObjectRoot = (CompositorObjectBehaviourModel)(object)m_Parent;
		cObjectRoot.GetCompositor().GetComposition().Register(m_Parent);
		cObjectRoot.Run(delegate(CompositorSnapper s)
		{
			s.SetAvailable(a: true);
		});
		base.Construct();
		cObjectRoot.RunChildsObjectScope(delegate(ColorDragonSmallAnimator a)
		{
			a.Play("Initial");
		});
		cObjectRoot.SetBehaviourState(CompositorObjectBehaviourModelState.Drag);
		int type = 0;
		if ((Object)((Component)cObjectRoot).GetComponent<DragonObjectType>() != (Object)null)
		{
			type = (int)((Component)cObjectRoot).GetComponent<DragonObjectType>().GetObjectType();
		}
		// The house type is read after the dragon type, so a part that has both components reports
		// the house type; a part with neither uses type 0.
		if ((Object)((Component)cObjectRoot).GetComponent<DragonHouseObjectType>() != (Object)null)
		{
			type = (int)((Component)cObjectRoot).GetComponent<DragonHouseObjectType>().GetObjectType();
		}
		cObjectRoot.GetCompositor().SetActiveType(type);
	}

	public override void Destruct()
	{
		((CompositorObjectBehaviourModel)(object)m_Parent).GetCompositor().GetComposition().Unregister(m_Parent);
		m_Parent.Run(delegate(CompositorSnapper s)
		{
			s.SetAvailable(a: false);
		});
		base.Destruct();
	}

	protected override void MoveCamera(Vector3 worldPos)
	{
	}

	public override void InstantFinalization()
	{
		base.InstantFinalization();
		// The ObjectBase component is removed right away, before the drag object itself is
		// scheduled for destruction.
		Object.DestroyImmediate(((Component)m_Parent).GetComponent<ObjectBase>());
		GameObjectHelper.SafeDestroyObject(((Component)GetTransform()).gameObject);
	}
}
