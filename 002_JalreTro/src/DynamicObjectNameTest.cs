/*
 * Recomputes the id of every DynamicObject and logs each one that would change; with fix set, the
 * new id is applied.
 */
using System;
using UnityEngine;

public class DynamicObjectNameTest : ObjectTestBase
{
	override public void Do(bool fix)
	{
		var transforms = GameObject.FindObjectsOfType<DynamicObject>();
		int counter = 0;
		
		for(int i=0;i<transforms.Length;i++)
		{
			string oldName = transforms[i].GetId();
			string newName = FixName(oldName);

			// GenerateId runs only when the fixed name has no %.
			if(!newName.Contains("%"))
			{
				newName = RegistratorNamesAndIds.GenerateId(newName);
			}

			
			
			if(newName != oldName)
			{
				Debug.Log("Name fix " + oldName + " to " + newName);
				
				if(fix)
				{
					// In play mode the id goes through SetId; in the editor the GameObject is
					// renamed instead.
					if (Application.isPlaying)
						transforms[i].SetId(newName);
					else
						transforms[i].name = newName;
				}
			}
			
			counter++;
		}
		
		Debug.Log("         ... Dynamic objects name test. " + counter + " transforms in scene tested");
	}
}
