/*
 * Warns for each InteractableObject whose path from GetPathToParentObjectIncludingThis does not
 * start with an opening parenthesis.
 */
using System;
using UnityEngine;

public class InteractablesTest : ObjectTestBase
{
	override public void Do()
	{
		var all = GameObject.FindObjectsOfType<InteractableObject>();
		
		foreach(var obj in all)
		{
			string path = obj.GetPathToParentObjectIncludingThis(true);
			if(!path.StartsWith("("))
				Debug.LogWarning("Interactable object on " + path + "   " + obj.name + " has no object base");
		}
	}
}
