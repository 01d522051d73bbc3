/*
 * Collects candidate post-drag actions, one per component, each with a z value, and later runs at
 * most one of them. Resolution first drops every candidate whose z is at or above any
 * PhysicsBody's z. It then runs the delegate with the lowest remaining z. A PhysicsBody's own
 * delegate is never run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PostDragResolve {
	public float Zet;
	public NoArgumentDelegate Delegate;
}

public class PostDragResolver
{
	private Dictionary<Component, PostDragResolve> m_PostDragAlternatives = new Dictionary<Component, PostDragResolve>();

	public void AddPostDragAlternative(Component c, float zet, NoArgumentDelegate del)
	{
		var p = new PostDragResolve();
		p.Zet = zet;
		p.Delegate = del;

		// Adding again for the same component replaces its earlier entry.
		m_PostDragAlternatives[c] = p;
	}
	public void ResolvePostDrag()
	{
		if (m_PostDragAlternatives.Count > 0)
		{
			var physicsBodyZets = new List<float>();
			List<KeyValuePair<Component, PostDragResolve>> list = m_PostDragAlternatives.ToList();
			//Reset first to make sure additions are not conflicted.
			m_PostDragAlternatives.Clear();

			for (var i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].Key is PhysicsBody)
				{
					physicsBodyZets.Add(list[i].Value.Zet);
					list.RemoveAt(i);
				}
			}

			foreach (var j in physicsBodyZets)
			{
				for (var i = list.Count - 1; i >= 0; i--)
				{
					// For example, with a PhysicsBody at z 2 and candidates at 1, 2 and 3, only
					// the candidate at 1 survives. If nothing survives, nothing runs.
					if (list[i].Value.Zet >= j)
					{
						list.RemoveAt(i);
					}
				}
			}

			var minZet = float.MaxValue;
			NoArgumentDelegate delegateToRun = null;
			foreach (KeyValuePair<Component, PostDragResolve> c in list)
			{
				var a = c.Value.Zet;
				// Strict less-than means the first entry in list order wins a tie.
				if (a < minZet)
				{
					minZet = a;
					delegateToRun = c.Value.Delegate;
				}
			}

			if (delegateToRun != null)
			{
				delegateToRun();
			}
		}
	}
}
