/*
 * Merges all child meshes into one mesh on a new child object, so the house draws with one
 * renderer, and undoes this for editing. Merge always unmerges first, so repeated calls never
 * stack merged objects. The whole merged mesh uses only the last source renderer's material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonHouseMeshMerge : InteractableObject
{
	protected GameObject m_Object;

	protected Mesh m_Mesh;

	public void Merge()
	{
		Unmerge();
		List<MeshFilter> list = new List<MeshFilter>();
		RunChilds(delegate(MeshFilter mf)
		{
			if (mf.GetComponent<MeshRenderer>() != null && mf.sharedMesh != null)
			{
				list.Add(mf);
			}
		});
		// Sorts by falling z, so farther parts come first: a part at z 5 is added before one at z
		// 1.
		list.Sort((MeshFilter b, MeshFilter a) => a.transform.position.z.CompareTo(b.transform.position.z));
		List<Vector3> list2 = new List<Vector3>();
		List<Color> list3 = new List<Color>();
		List<int> list4 = new List<int>();
		Material material = null;
		foreach (MeshFilter item in list)
		{
			MeshRenderer component = item.GetComponent<MeshRenderer>();
			if (component == null || item.sharedMesh == null)
			{
				continue;
			}
			// Offset for this mesh's indices: if earlier meshes added 24 vertices, index 0 here
			// becomes 24.
			int count = list2.Count;
			Vector3[] vertices = item.sharedMesh.vertices;
			for (int i = 0; i < vertices.Length; i++)
			{
				// Converts each vertex from its own space through world space into this object's
				// space, so an identity-placed child reproduces the layout.
				vertices[i] = base.transform.InverseTransformPoint(item.transform.TransformPoint(vertices[i]));
			}
			list2.AddRange(vertices);
			list3.AddRange(item.sharedMesh.colors);
			int[] triangles = item.sharedMesh.triangles;
			for (int j = 0; j < triangles.Length; j++)
			{
				triangles[j] += count;
			}
			list4.AddRange(triangles);
			material = component.sharedMaterial;
			// Hides each source renderer after copying; Unmerge turns them back on.
			component.enabled = false;
		}
		// With no usable meshes, no merged object is made.
		if (list2.Count <= 0)
		{
			return;
		}
		m_Object = new GameObject();
		m_Object.name = "DragonHouseMerge";
		m_Object.transform.parent = base.transform;
		m_Object.transform.Identity();
		MeshFilter meshFilter = m_Object.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = m_Object.AddComponent<MeshRenderer>();
		m_Mesh = new Mesh();
		m_Mesh.MarkDynamic();
		m_Mesh.vertices = list2.ToArray();
		m_Mesh.colors = list3.ToArray();
		m_Mesh.triangles = list4.ToArray();
		meshFilter.sharedMesh = m_Mesh;
		meshRenderer.sharedMaterial = material;
		// Zero z scale flattens the mesh; draw order already comes from the sort.
		m_Object.transform.localScale = new Vector3(1f, 1f, 0f);
	}

	public void Unmerge()
	{
		DestroyMesh();
		DestroyObject();
		RunChilds(delegate(MeshFilter mf)
		{
			MeshRenderer component = mf.GetComponent<MeshRenderer>();
			if (component != null)
			{
				component.enabled = true;
			}
		});
	}

	protected void DestroyObject()
	{
		if (m_Object != null)
		{
			// Destroys at once, because Merge scans child MeshFilters right after Unmerge and
			// would otherwise pick up the old merged mesh again.
			UnityEngine.Object.DestroyImmediate(m_Object);
			m_Object = null;
		}
	}

	protected void DestroyMesh()
	{
		if (m_Mesh != null)
		{
			UnityEngine.Object.Destroy(m_Mesh);
			m_Mesh = null;
		}
	}

	protected override void OnDestroy()
	{
		// Frees only the mesh here; the child object goes away with this GameObject.
		DestroyMesh();
	}
}
