/*
 * Fills the outline formed by this object's children with one flat color. Build creates or reuses
 * the mesh, MeshFilter and MeshRenderer, takes the children's local positions in order as polygon
 * corners, and triangulates them with PolygonTriangulator2D.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class StaticIslandColorPolygon : AdvancedMonoBehaviour
{
	[SerializeField] protected Material m_Material;
	[SerializeField] protected Color m_Color;
	protected Mesh m_Mesh;

	[Button("Build")]
	public void Build()
	{
		if (m_Mesh == null)
		{
			m_Mesh = new Mesh();
			m_Mesh.name = "Dynamic_generated_mesh " + name;
		}

		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.sharedMesh = m_Mesh;

		MeshRenderer renderer = GetComponent<MeshRenderer>();
		if (renderer == null)
		{
			renderer = gameObject.AddComponent<MeshRenderer>();
		}
		renderer.sharedMaterial = m_Material;



		List<Transform> lt = new List<Transform>();
		lt.AddRange(GameObjectHelper.GetChildTransforms(transform));

		Vector3[] allPoints = new Vector3[lt.Count];
		for (int i = 0; i < allPoints.Length; ++i)
		{
			allPoints[i] = lt[i].localPosition;
		}

		// With two or fewer children nothing is triangulated, and the mesh keeps whatever it held
		// before.
		if (allPoints.Length > 2)
		{
			Vector3[] v3s = new Vector3[allPoints.Length];
			for (int i = 0; i < allPoints.Length; ++i)
			{
				v3s[i] = allPoints[i];
			}
			PolygonTriangulator2D polygon = new PolygonTriangulator2D(v3s);
			List<int> allIndexes = polygon.Triangulate();

			// Every corner gets the same vertex color, so the fill is uniform across the polygon.
			Color[] colors = new Color[allPoints.Length];
			for (int i = 0; i < colors.Length; ++i)
			{
				colors[i] = m_Color;
			}

			m_Mesh.Clear();
			m_Mesh.vertices = allPoints;
			m_Mesh.colors = colors;
			m_Mesh.triangles = allIndexes.ToArray();
		}
	}
}
