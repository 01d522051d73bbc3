/*
 * Checks every Animation component and logs a warning with its object path for each rule it
 * breaks, then logs how many were checked. The fix flag is not read, so nothing is changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationTest : ObjectTestBase
{
	override public void Do(bool fix)
	{
		List<Animation> candidates = GetAllComponents<Animation>();
		
		foreach(var anim in candidates)
		{
			// Every Animation needs an OptiAnimationBase on the same object.
			if(anim.GetComponent<OptiAnimationBase>() == null)
			{
				Debug.LogWarning("Animation dont have opti name = " + GameObjectHelper.GetGameObjectPath(anim.transform));
			}

			// Objects driven by OptiMomentFactorAnimation or OptiTwoStateAnimationController must
			// use AlwaysAnimate culling and play automatically. Each failing condition logs
			// separately, so one object can raise up to five warnings in all.
			if(anim.GetComponent<OptiMomentFactorAnimation>() != null && anim.cullingType != AnimationCullingType.AlwaysAnimate)
			{
				Debug.LogWarning("Animation type is not 'animate allways' name = " + GameObjectHelper.GetGameObjectPath(anim.transform));
			}

			if(anim.GetComponent<OptiMomentFactorAnimation>() != null && !anim.playAutomatically)
			{
				Debug.LogWarning("Animation type is not playing automaticaly name = " + GameObjectHelper.GetGameObjectPath(anim.transform));
			}

			if(anim.GetComponent<OptiTwoStateAnimationController>() != null && anim.cullingType != AnimationCullingType.AlwaysAnimate)
			{
				Debug.LogWarning("Animation type is not 'animate allways' name = " + GameObjectHelper.GetGameObjectPath(anim.transform));
			}
		
			if(anim.GetComponent<OptiTwoStateAnimationController>() != null && !anim.playAutomatically)
			{
				Debug.LogWarning("Animation type is not playing automaticaly name = " + GameObjectHelper.GetGameObjectPath(anim.transform));
			}
		}

		Debug.Log("         ... Animations test. " + candidates.Count + " animations tested");
	}

	
	
}
