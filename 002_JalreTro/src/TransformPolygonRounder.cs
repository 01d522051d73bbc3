/*
 * Doubles the points of a closed outline made of child transforms. Each original point stays as
 * child 2i, and a new child 2i+1 is placed by Geometry.Hermite3D from points i-1 to i+2, wrapping
 * around; with 5 points, i = 0 uses 4, 0, 1, 2. The originals are detached first and destroyed
 * last.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TransformPolygonRounder : AdvancedMonoBehaviour
{
	[Button("Round")]
	protected void Round()
	{
		Transform[] chids = GameObjectHelper.GetChildTransforms(transform);

		for (int i = 0; i < chids.Length; ++i)
		{
			chids[i].parent = null;
		}

		for (int i = 0; i < chids.Length; i++)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = (i * 2).ToString();
			gameObject.transform.parent = transform;
			gameObject.transform.position = chids[i].position;

			gameObject = new GameObject();
			gameObject.name = (i * 2 + 1).ToString();
			gameObject.transform.parent = transform;

			Vector3[] circles = new Vector3[4];
			for (int a = 0; a < 4; ++a)
			{
				circles[a] = chids[(i + a - 1 + chids.Length) % chids.Length].position;
			}
			gameObject.transform.position = Geometry.Hermite3D(circles, 0, 0.5f, 0.05f, 0.5f);
		}

		for(int i = 0; i < chids.Length; ++i)
		{
			DestroyImmediate(chids[i].gameObject);
		}
	}
}
