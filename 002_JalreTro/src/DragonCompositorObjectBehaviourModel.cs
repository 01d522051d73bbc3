/*
 * Picks the placement models by part kind: template parts fade and destroy on "PostDrag", real
 * parts start dragging on "InputDown".
 */
using UnityEngine;

public class DragonCompositorObjectBehaviourModel : CompositorObjectBehaviourModel
{
	protected override void Awake()
	{
		base.Awake();
		if (((Component)this).GetComponent<DragonObjectType>().IsTemplatePart())
		{
			Add("PostDrag", typeof(DragonCompositorFadeAndDestroyPlacementModel));
		}
		else
		{
			Add("InputDown", typeof(DragonCompositorInputPlacementModel));
		}
	}
}
