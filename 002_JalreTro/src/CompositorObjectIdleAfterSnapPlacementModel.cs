/*
 * After a part snaps, its small animators play Idle if MustIdleAnimationAfterSnap is true and
 * Initial otherwise, and the part's state is set to Snap.
 */
using UnityEngine;

public class CompositorObjectIdleAfterSnapPlacementModel : PlacementModelBase
{
	public override void Construct()
	{
		m_Parent.RunChildsObjectScope(delegate(ColorDragonSmallAnimator a)
		{
			if (((CompositorObjectBehaviourModel)(object)m_Parent).MustIdleAnimationAfterSnap())
			{
				a.Play("Idle");
			}
			else
			{
				a.Play("Initial");
			}
		});
		((CompositorObjectBehaviourModel)(object)m_Parent).SetBehaviourState(CompositorObjectBehaviourModelState.Snap);
	}
}
