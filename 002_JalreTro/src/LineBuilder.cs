/*
 * Turns this object's child transforms into a colored, textured ribbon mesh. Build first samples a
 * Hermite curve through the children's local positions. PrepareMesh then makes sure a mesh, a
 * MeshFilter and a MeshRenderer exist. Finally BuildMesh extrudes the points sideways in the XY
 * plane, two vertices per point. PrepareMesh must run before BuildMesh, because BuildMesh writes
 * into m_Mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class LineBuilder : AdvancedMonoBehaviour
{
	[SerializeField] public float m_Tension;
	[SerializeField] public float m_Bias;
	[SerializeField] public int m_HermitePointsCount;

	[SerializeField] protected float m_UvPositionX;
	[SerializeField] protected float m_UvStepXMul;
	[SerializeField] protected Color m_Color;
	[SerializeField] protected Material m_Material;
	[SerializeField] protected float m_Width;
	[SerializeField] protected bool m_AutoRebuildInEditor;
	protected Mesh m_Mesh;

	[Button("Build")]
	public void Build()
	{
		List<Vector3> mh = BuildHermite();
		PrepareMesh();
		BuildMesh(mh.ToArray(), Vector3.zero, Vector3.one);
	}

	/// <summary>
	/// Holds one length per pair of neighbouring points, filled by CalcDistances; a strip of more
	/// than 2001 points would index past its end.
	/// </summary>
	protected float[] m_AllDistances = new float[2000];

	/// <summary>
	/// With fewer than five children the raw positions are returned. Otherwise each window of four
	/// consecutive points gives n = m_HermitePointsCount samples at k = 0, 1/n … (n-1)/n. For
	/// example, 6 children with n = 10 give 3 windows and 30 points.
	/// </summary>
	protected List<Vector3> BuildHermite()
	{
		Transform[] allChilds = GameObjectHelper.GetChildTransforms(transform);
		Vector3[] allPoints = new Vector3[allChilds.Length];
		for (int i = 0; i < allChilds.Length; ++i)
		{
			allPoints[i] = allChilds[i].localPosition;
		}
		List<Vector3> mainHermitePoints = new List<Vector3>();
		if (allPoints.Length < 5)
		{
			mainHermitePoints.AddRange(allPoints);
		}
		else
		{
			for (int a = 0; a < allPoints.Length - 3; a++)
			{
				float step = 1.0f / m_HermitePointsCount;
				for (int i = 0; i < m_HermitePointsCount; ++i)
				{
					float k = (i * step);
					Vector3 point;
					point.x = Geometry.Hermite(allPoints[a + 0].x, allPoints[a + 1].x, allPoints[a + 2].x, allPoints[a + 3].x, k, m_Tension, m_Bias);
					point.y = Geometry.Hermite(allPoints[a + 0].y, allPoints[a + 1].y, allPoints[a + 2].y, allPoints[a + 3].y, k, m_Tension, m_Bias);
					point.z = Geometry.Hermite(allPoints[a + 0].z, allPoints[a + 1].z, allPoints[a + 2].z, allPoints[a + 3].z, k, m_Tension, m_Bias);
					mainHermitePoints.Add(point);
				}
			}
		}
		return mainHermitePoints;
	}

	protected void PrepareMesh()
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
	}

	/// <summary>
	/// Vertex 2k sits at point k minus the side offset and vertex 2k+1 at point k plus it, keeping
	/// the point's z. With fewer than two points the mesh is left untouched.
	/// </summary>
	protected void BuildMesh(Vector3[] points, Vector2 minUv, Vector2 maxUv)
	{
		int last = points.Length - 1;
		if (last < 1)
		{
			return;
		}
		int index = 0;

		Vector3[] vertexes = new Vector3[(last + 1) * 2];
		Vector2[] uvs = new Vector2[(last + 1) * 2];
		Color[] colors = new Color[(last + 1) * 2];
		int[] triangles = new int[last * 6];

		index = 0;
		Vector2 normal;
		// The normal is the segment direction turned a quarter turn in XY: a segment from (0,0) to
		// (1,0) gives (0,1), so the first pair lands at y = -m_Width and +m_Width.
		normal.x = points[0].y - points[1].y;
		normal.y = points[1].x - points[0].x;
		Vector2 prevNormal;
		Vector3 offset = default(Vector3);
		float length = Mathf.Sqrt(normal.x * normal.x + normal.y * normal.y);
		if (length == 0f)
		{
			length = 1e-07f;
		}
		float invLength = 1f / length;
		normal.x *= invLength;
		normal.y *= invLength;
		offset.x = normal.x * m_Width;
		offset.y = normal.y * m_Width;
		vertexes[index].x = points[0].x - offset.x;
		vertexes[index].y = points[0].y - offset.y;
		vertexes[index].z = points[0].z;
		index++;
		vertexes[index].x = points[0].x + offset.x;
		vertexes[index].y = points[0].y + offset.y;
		vertexes[index].z = points[0].z;
		index++;
		for (int i = 1; i < last; i++)
		{
			prevNormal.x = normal.x;
			prevNormal.y = normal.y;
			int next = i + 1;
			normal.x = points[i].y - points[next].y;
			normal.y = points[next].x - points[i].x;
			length = Mathf.Sqrt(normal.x * normal.x + normal.y * normal.y);
			if (length == 0f)
			{
				length = 1E-06f;
			}
			invLength = 1f / length;
			normal.x *= invLength;
			normal.y *= invLength;
			// Interior points add the previous and next unit normals, then rescale so the offset
			// is m_Width × √(1 + L²), capped at 2 × m_Width, where L is the raw length of the next
			// segment. For example, L = 0.5 gives about 1.118 × m_Width.
			float scale = 1f + length * length;
			if (scale > 4f)
			{
				scale = 4f;
			}
			offset.x = normal.x + prevNormal.x;
			offset.y = normal.y + prevNormal.y;
			length = Mathf.Sqrt(scale / (offset.x * offset.x + offset.y * offset.y));
			length *= m_Width;
			offset.x *= length;
			offset.y *= length;
			vertexes[index].x = points[i].x - offset.x;
			vertexes[index].y = points[i].y - offset.y;
			vertexes[index].z = points[i].z;
			index++;
			vertexes[index].x = points[i].x + offset.x;
			vertexes[index].y = points[i].y + offset.y;
			vertexes[index].z = points[i].z;
			index++;
		}
		// The last point reuses the final segment's unit normal, so the strip ends square to it.
		normal.x *= m_Width;
		normal.y *= m_Width;
		vertexes[index].x = points[last].x - normal.x;
		vertexes[index].y = points[last].y - normal.y;
		vertexes[index].z = points[last].z;
		index++;
		vertexes[index].x = points[last].x + normal.x;
		vertexes[index].y = points[last].y + normal.y;
		vertexes[index].z = points[last].z;
		index++;

		// U starts at m_UvPositionX and each interior pair advances by the preceding segment's XY
		// length times m_UvStepXMul; V is minUv.y on the minus side and maxUv.y on the plus side.
		float sum = m_UvPositionX;
		CalcDistances(points);
		index = 0;
		uvs[index].x = sum;
		uvs[index].y = minUv.y;
		index++;
		uvs[index].x = sum;
		uvs[index].y = maxUv.y;
		index++;
		for (int j = 1; j < last; j++)
		{
			sum += m_AllDistances[j - 1] * m_UvStepXMul;
			uvs[index].x = sum;
			uvs[index].y = minUv.y;
			index++;
			uvs[index].x = sum;
			uvs[index].y = maxUv.y;
			index++;
		}
		sum += m_AllDistances[last - 1] * m_UvStepXMul;
		// The final pair is pinned to maxUv.x. With Build's (1,1), m_UvPositionX 0, m_UvStepXMul
		// 0.5 and segment lengths 2 and 2, U runs 0, 1, 1.
		uvs[index].x = maxUv.x;
		uvs[index].y = minUv.y;
		index++;
		uvs[index].x = maxUv.x;
		uvs[index].y = maxUv.y;
		index++;

		for (int c = 0; c < colors.Length; c++)
		{
			colors[c] = m_Color;
		}
		int triIndex = 0;
		index = 0;
		// Each segment splits the quad of pairs k and k+1 into triangles (2k, 2k+1, 2k+2) and
		// (2k+1, 2k+3, 2k+2).
		for (int segment = 0; segment < last; segment++)
		{
			int upper = index + 1;
			int nextLower = index + 2;
			triangles[triIndex++] = index;
			triangles[triIndex++] = upper;
			triangles[triIndex++] = nextLower;
			triangles[triIndex++] = upper;
			triangles[triIndex++] = index + 3;
			triangles[triIndex++] = nextLower;
			index = nextLower;
		}

		m_Mesh.Clear();
		m_Mesh.vertices = vertexes;

		m_Mesh.uv = uvs;
		m_Mesh.colors = colors;
		m_Mesh.triangles = triangles;
	}

	/// <summary>
	/// Distances are taken after converting to Vector2, so z is ignored.
	/// </summary>
	protected float CalcDistances(Vector3[] points)
	{
		float total = 0;
		for (int i = 0; i < points.Length - 1; ++i)
		{
			float dist = Vector2.Distance(points[i], points[i + 1]);
			m_AllDistances[i] = dist;
			total += dist;
		}
		return total;

	}
}
