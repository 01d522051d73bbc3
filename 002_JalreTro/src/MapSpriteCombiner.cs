/*
 * Replaces the SpriteRenderers under the listed roots with one combined mesh on a new MapMerge
 * child. Merge, run on Awake, gathers the renderers per root sorted by descending world z. It
 * turns each sprite's vertices, UVs, tint and triangles into mesh data in this object's local
 * space and destroys each SpriteRenderer. It then destroys every root except this object. Sprite
 * vertices and UVs are cached per sprite in the two dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Sirenix.OdinInspector;

public class MapSpriteCombiner : AdvancedMonoBehaviour
{
	[SerializeField] protected Transform[] m_Transforms;
	[SerializeField] protected Material m_Material;
	protected Mesh m_Mesh;
	protected MeshRenderer m_Renderer;
	protected Material m_MaterialResult;

	protected Dictionary<Sprite, Vector2[]> m_Vertexes = new Dictionary<Sprite, Vector2[]>();
	protected Dictionary<Sprite, Vector2[]> m_Vs = new Dictionary<Sprite, Vector2[]>();

	protected void Awake()
	{
		Merge();
	}
		
	public void Merge()
	{
		List<SpriteRenderer> listT = new List<SpriteRenderer>();
		foreach (Transform t in m_Transforms)
		{
			if (t != null)
			{
				List<SpriteRenderer> listTT = new List<SpriteRenderer>();
				AdvancedMonoBehaviour.StaticRunChilds<SpriteRenderer>(t, delegate (SpriteRenderer sr)
				{
					listTT.Add(sr);
				});
				listTT.Sort(delegate (SpriteRenderer a, SpriteRenderer b)
				{
					return b.transform.position.z.CompareTo(a.transform.position.z);
				});
				listT.AddRange(listTT.ToArray());
			}
		}

		List<Vector3> allVertex = new List<Vector3>();
		List<Vector2> allUVs = new List<Vector2>();
		List<Color> allColors = new List<Color>();
		List<int> allTris = new List<int>();
		foreach (SpriteRenderer sr in listT)
		{
			if (sr.sprite != null)
			{
				// The material is reassigned for every sprite, so the merged mesh renders with the
				// texture of the last sprite that had one.
				m_MaterialResult = MapLoader.Instance.GetMaterial(m_Material);
				m_MaterialResult.mainTexture = sr.sprite.texture;
				int startVertexCount = allVertex.Count;

				Vector2[] vertexes = null;
				if (m_Vertexes.ContainsKey(sr.sprite))
				{
					vertexes = m_Vertexes[sr.sprite];
				}
				else
				{
					vertexes = sr.sprite.vertices;
					m_Vertexes[sr.sprite] = vertexes;
				}

				if (sr.flipX)
				{
					// Flipped sprites get a cloned array before x is negated, so the cached
					// unflipped vertices stay intact.
					vertexes = (Vector2[])vertexes.Clone();
					for (int i = 0; i < vertexes.Length; ++i)
					{
						vertexes[i].x = -vertexes[i].x;
					}
				}

				Vector3[] srVertex = new Vector3[vertexes.Length];
				for (int i = 0; i < srVertex.Length; ++i)
				{
					// Sprite vertices go through the renderer's transform to world space, then
					// into this object's local space.
					srVertex[i] = transform.InverseTransformPoint(sr.transform.TransformPoint(vertexes[i]));
				}
				allVertex.AddRange(srVertex);

				Vector2[] uvs = null;
				if (m_Vs.ContainsKey(sr.sprite))
				{
					uvs = m_Vs[sr.sprite];
				}
				else
				{
					uvs = sr.sprite.uv;
					m_Vs[sr.sprite] = uvs;
				}
				allUVs.AddRange(uvs);

				for (int i = 0; i < vertexes.Length; ++i)
				{
					allColors.Add(sr.color);
				}

				ushort[] triangles = sr.sprite.triangles;
				int[] allTriangles = new int[triangles.Length];
				// Sprite triangles are ushort indices local to the sprite; each is widened to int
				// and offset by the vertices already gathered.
				for (int i = 0; i < allTriangles.Length; i += 3)
				{
					allTriangles[i + 0] = startVertexCount + triangles[i + 0];
					allTriangles[i + 1] = startVertexCount + triangles[i + 1];
					allTriangles[i + 2] = startVertexCount + triangles[i + 2];
				}
				allTris.AddRange(allTriangles);
			}
			else
			{
				Debug.Log("Sprite is null " + sr.name);
			}

			// The renderer component is destroyed whether or not its sprite was null.
			DestroyImmediate(sr);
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
			m_Renderer = mergedObject.AddComponent<MeshRenderer>();
			m_Renderer.receiveShadows = false;
			m_Renderer.allowOcclusionWhenDynamic = false;

			m_Mesh = new Mesh();
			m_Mesh.MarkDynamic();
			if (allVertex.Count > 65535)
			{
				m_Mesh.indexFormat = IndexFormat.UInt32;
			}
			m_Mesh.vertices = allVertex.ToArray();
			m_Mesh.uv = allUVs.ToArray();
			m_Mesh.colors = allColors.ToArray();
			m_Mesh.triangles = allTris.ToArray();
			// The name is read from the parent, so this object needs a parent whenever vertices
			// were found.
			m_Mesh.name = "Sprite combiner " + transform.parent.name;
			mergd.sharedMesh = m_Mesh;

			m_Renderer.sharedMaterial = m_MaterialResult;
		}

		foreach (Transform t in m_Transforms)
		{
			if (t != null && t != transform)
			{
				DestroyImmediate(t.gameObject);
			}
		}
		m_Vertexes.Clear();
	}

	protected void OnDestroy()
	{
		if (m_Mesh != null)
		{
			DestroyImmediate(m_Mesh);
			m_Mesh = null;
		}
		if (m_Renderer != null)
		{
			m_Renderer.sharedMaterial = null;
			m_Renderer = null;
		}
	}
}
