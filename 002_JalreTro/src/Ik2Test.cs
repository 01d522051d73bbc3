/*
 * Finds every IK2D component and warns about the enabled ones, disabling them when fix is set; the
 * counter includes components that were already disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ik2Test : ObjectTestBase
{
	override public void Do(bool fix)
	{
		List<IK2D> candidates = GetAllComponents<IK2D>();
		int counter = 0;
		foreach(var ik2d in candidates)
		{
			string name = ik2d.name;
			
			// Uses the name of the nearest DynamicObject on or above it, when there is one.
			var dob = ik2d.GetComponentInParent<DynamicObject>() ;
			if(dob != null)
			{
				name = dob.name;
			}
			
			if(ik2d.enabled)
			{
				Debug.LogWarning("Ik2d found name = " + name);
				
				if(fix)
				{
					ik2d.enabled = false;
				}
			}
			
			counter++;
		}
		
		Debug.Log("         ... Ik2D test. " + counter + " ik2d tested");
	}
}
