/*
 * Renames the generic StaticIdle request to the giant's own idle animation.
 */
using UnityEngine;

public class GiantAnimator : CharacterAnimator
{
	public override void SetMainAnimation(string animation)
	{
		if (animation == "StaticIdle")
		{
			animation = "GiantIdle_Static";
		}
		base.SetMainAnimation(animation);
	}
}
