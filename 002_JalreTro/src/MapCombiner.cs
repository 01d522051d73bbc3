/*
 * Bakes every MeshFilter that has a MeshRenderer under the listed roots into one mesh on a new
 * MapMerge child, then destroys the roots. Merge runs on Awake or from the inspector button. It
 * gathers the meshes per root, moves their vertices into this object's local space, appends UVs
 * and colors when their flags are set, and offsets the triangle indices. OnDestroy frees the
 * generated mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Sirenix.OdinInspector;

public class MapCombiner : AdvancedMonoBehaviour
{
	[SerializeField] protected Transform[] m_Transforms;
	[SerializeField] protected bool m_UvInclude;
	[SerializeField] protected bool m_ColorInclude;
	[SerializeField] protected Mesh m_Mesh;

	protected void Awake()
	{
		Merge();
	}

	[Button("Merge now")]
	public void Merge()
	{
		// Roots keep their listed order; only the meshes inside each root are sorted, by ascending
		// world z.
		List<MeshFilter> listT = new List<MeshFilter>();
		foreach (Transform t in m_Transforms)
		{
			List<MeshFilter> listTT = new List<MeshFilter>();
			AdvancedMonoBehaviour.StaticRunChilds<MeshFilter>(t, delegate (MeshFilter mf)
			{
				if (mf.GetComponent<MeshRenderer>() != null)
				{
					listTT.Add(mf);
				}
			});
			listTT.Sort(delegate (MeshFilter a, MeshFilter b)
			{
				return a.transform.position.z.CompareTo(b.transform.position.z);
			});
			listT.AddRange(listTT.ToArray());
		}

		List<Vector3> allVertex = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> allTris = new List<int>();
		Material material = null;
		foreach (MeshFilter mf in listT)
		{
			MeshRenderer mr = mf.GetComponent<MeshRenderer>();
			int startVertexCount = allVertex.Count;
			// Mesh.vertices and Mesh.triangles return copies, so editing these arrays leaves the
			// source meshes unchanged.
			Vector3[] mfVertex = mf.sharedMesh.vertices;
			for (int i = 0; i < mfVertex.Length; ++i)
			{
				mfVertex[i] = transform.InverseTransformPoint(mf.transform.TransformPoint(mfVertex[i]));
			}
			allVertex.AddRange(mfVertex);

			if (m_UvInclude)
			{
				uvs.AddRange(mf.sharedMesh.uv);
			}

			if (m_ColorInclude)
			{
				colors.AddRange(mf.sharedMesh.colors);
				while (colors.Count < allVertex.Count)
				{
					colors.Add(Color.white);
				}
			}

			int[] mfTriangles = mf.sharedMesh.triangles;
			for (int i = 0; i < mfTriangles.Length; ++i)
			{
				// Indices are shifted past the vertices already gathered: if the first mesh had 4
				// vertices, the second mesh's index 0 becomes 4.
				mfTriangles[i] += startVertexCount;
			}
			allTris.AddRange(mfTriangles);

			// The merged renderer ends up with the material of the last mesh in sorted order.
			material = mr.sharedMaterial;
		}

		if (allVertex.Count > 0)
		{
			GameObject mergedObject = new GameObject();
			{
				mergedObject.name = "MapMerge";
				mergedObject.transform.parent = transform;
				GameObjectHelper.Identity(mergedObject.transform);
			}

			MeshFilter mergd = mergedObject.AddComponent<MeshFilter>();
			MeshRenderer mergedRenderer = mergedObject.AddComponent<MeshRenderer>();
			mergedRenderer.receiveShadows = false;
			mergedRenderer.allowOcclusionWhenDynamic = false;

			m_Mesh = new Mesh();
			m_Mesh.MarkDynamic();
			if (allVertex.Count > 65535)
			{
				m_Mesh.indexFormat = IndexFormat.UInt32;
			}
			m_Mesh.vertices = allVertex.ToArray();
			if (m_UvInclude)
			{
				m_Mesh.uv = uvs.ToArray();
			}
			if (m_ColorInclude)
			{
				m_Mesh.colors = colors.ToArray();
			}
			m_Mesh.triangles = allTris.ToArray();
			mergd.sharedMesh = m_Mesh;
			m_Mesh.name = "Vertex combiner " + name;

			mergedRenderer.sharedMaterial = material;
		}

		foreach (Transform t in m_Transforms)
		{
			DestroyImmediate(t.gameObject);
		}
		// With the array empty, a later Merge finds nothing and creates no second MapMerge object.
		m_Transforms = new Transform[0];
	}

	protected void OnDestroy()
	{
		if (m_Mesh != null)
		{
			DestroyImmediate(m_Mesh);
			m_Mesh = null;
		}
	}

	public void Optimize(ref List<Vector3> vectors, ref List<Color> colors, ref List<int> triangles)
	{

	}
}
