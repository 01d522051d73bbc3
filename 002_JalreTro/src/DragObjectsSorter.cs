/*
 * Refresh sorts the child transforms by name and places them at the local origin, spaced by
 * ZetIntervals along Z. With an interval of 0.1, the third child lands at z 0.2.
 */
using UnityEngine;
using System.Linq;

public class DragObjectsSorter : AdvancedMonoBehaviour 
{
	[SerializeField] protected float ZetIntervals;
	[SerializeField] protected GameObject RemoteFingerPrefab;

	public void Refresh()
	{
		var children = transform.GetChildTransforms().ToList();
		// This is a string comparison, so "10" sorts before "2".
		children.Sort((a, b) => a.name.CompareTo(b.name));

		var position = Vector3.zero;
		foreach(var child in children)
		{
			child.localPosition = position;
			position.z += ZetIntervals;
		}
	}

	public GameObject GetRemoteFingerPrefab()
	{
		return RemoteFingerPrefab;
	}
}
