/*
 * Maps the post-drag inertia and shrink-destroy placement keys to the jelly-specific models.
 */
using UnityEngine;

public class JellyBehaviourModel : StandardDynamicBehaviourModel
{
	public JellyBehaviourModel()
	{
		Add("PostDragInertion", typeof(JellyInertedGravityPlacementModel));
		Add("ShrinkDestroy", typeof(JellyShrinkAndDestroyPlacementModel));
	}
}
