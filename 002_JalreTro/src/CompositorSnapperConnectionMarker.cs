/*
 * Adds an inspector button that shifts every child of this marker's parent by minus the marker's
 * local position, so the marker's old point moves to the parent's origin.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CompositorSnapperConnectionMarker : CompositorConnectionMarker
{
	[Button("Zero-zero")]
	public void ZeroZero()
	{
		Vector3 localPosition = ((Component)this).transform.localPosition;
		Transform[] childTransforms = GameObjectHelper.GetChildTransforms(((Component)this).transform.parent);
		foreach (Transform transform in childTransforms)
		{
			transform.localPosition -= localPosition;
		}
	}
}
