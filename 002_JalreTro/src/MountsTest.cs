/*
 * Collects all Mount components via GetAllComponents and visits each one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MountsTest : ObjectTestBase
{
	override public void Do()
	{
		List<Mount> candidates = GetAllComponents<Mount>();

		foreach(var mount in candidates)
		{
		}
	}
}
