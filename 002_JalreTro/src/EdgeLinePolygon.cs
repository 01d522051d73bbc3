/*
 * Builds, on demand, a flat strip mesh along the closed loop of this object's children. For each
 * child's local position it adds an inner vertex at the point and an outer vertex pushed out along
 * the averaged edge normal by m_Edge and offset in z by m_Height. The mesh, MeshFilter and
 * MeshRenderer are created once and reused. With fewer than three children the mesh is left
 * unchanged.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EdgeLinePolygon : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Material m_Material;
    [SerializeField]
    protected float m_Mul;
    [SerializeField]
    protected float m_Edge;
    [SerializeField]
    protected float m_Height;
    [SerializeField]
    protected float m_InitialUvPos;


    protected Mesh m_Mesh;
    [Button("Build")]
    public void Build()
    {
        if (m_Mesh == null)
        {
            m_Mesh = new Mesh();
            m_Mesh.name = "Dynamic_generated_mesh " + name;
        }
        var ms = gameObject.GetComponent<MeshFilter>();
        if (ms == null)
        {
            ms = gameObject.AddComponent<MeshFilter>();
        }
        ms.sharedMesh = m_Mesh;
        var mr = GetComponent<MeshRenderer>();
        if (mr == null)
        {
            mr = gameObject.AddComponent<MeshRenderer>();
        }
        mr.sharedMaterial = m_Material;
        List<Transform> list = new List<Transform>();
        list.AddRange(transform.GetChildTransforms());
        Vector3[] points = new Vector3[list.Count];
        for (int i = 0; i < points.Length; ++i) points[i] = list[i].localPosition;
        if (points.Length > 2)
        {
            List<Vector3> vectors = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            float tot = m_InitialUvPos;
            // Runs one step past the last point so the first point is repeated, closing the loop
            // with its own u value; for example, 4 children give 10 vertices and 4 quads.
            for (int i = 0; i < points.Length + 1; ++i)
            {
                Vector3 currentVector = points[i % points.Length];
                Vector3 nextVector = points[(i + 1) % points.Length];
                Vector3 prevVector = points[(i + points.Length - 1) % points.Length];
                // Each edge direction is rotated by -90 degrees, which points outward when the
                // children run counter-clockwise.
                Vector3 currentNormal = new Vector3(
                    currentVector.y - prevVector.y,
                    prevVector.x - currentVector.x,
                    0);
                Vector3 nextNormal = new Vector3(
                    nextVector.y - currentVector.y, 
                    currentVector.x - nextVector.x,
                    0);
                currentNormal.Normalize();
                nextNormal.Normalize();
                var avgNormalV = 0.5f * (currentNormal + nextNormal);
                avgNormalV.Normalize();
                var avgNormal = (Vector2)avgNormalV;
                avgNormal.Normalize();
                float tt = 1.0f;
                // Upward-facing normals shrink the vertical offset from full down to 0.3 at
                // straight up; a normal with y 0.5 gets 0.65.
                if (avgNormal.y > 0)
                {
                    tt = 0.3f + 0.7f * (1f - avgNormal.y);
                }
                vectors.Add(currentVector);
                // v is 0.95 on the inner line and 0.05 on the outer one, while u grows by m_Mul
                // times edge length starting from m_InitialUvPos.
                uv.Add(new Vector2(tot, 0.95f));
                vectors.Add(currentVector + new Vector3(
                    avgNormalV.x * m_Edge,
                    tt * avgNormalV.y * m_Edge, m_Height));
                uv.Add(new Vector2(tot, 0.05f));
                tot += m_Mul * Vector3.Distance(currentVector, nextVector);
            }
            List<int> triangles = new List<int>();
            for (int i = 0; i < vectors.Count - 2; i += 2)
            {
                // Two triangles per quad join the vertex pair at i with the pair at i+2.
                triangles.Add(i);
                triangles.Add(i + 2);
                triangles.Add(i + 1);
                triangles.Add(i + 1);
                triangles.Add(i + 2);
                triangles.Add(i + 3);
            }
            Debug.Log(vectors.Count + " " + triangles.Count + " " + tot);
            m_Mesh.Clear();
            m_Mesh.vertices = vectors.ToArray();
            m_Mesh.uv = uv.ToArray();
            m_Mesh.triangles = triangles.ToArray();
        }
    }
}
