/*
 * Builds a flat mesh that treats the local positions of the child transforms, in child order, as a
 * polygon outline. BuildData turns the children into vertices, per-vertex colours from GetColor,
 * triangles from PolygonTriangulator2D and bounding-box UVs. PassDataToMesh writes that data into
 * one reused Mesh. Subclasses override BuildData or GetColor to add antialiased edges or
 * gradients.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Lets this component's Unity callbacks run in the editor outside play mode.
/// </summary>
[ExecuteInEditMode]
public class ColorPolygon : AdvancedMonoBehaviour
{
    [SerializeField]protected List<Color> m_Colors;
    [SerializeField]protected Material m_Material;
    [SerializeField]protected bool m_GenerateUv;

    protected MeshRenderer m_MeshRenderer;
    protected MeshFilter m_MeshFilter;
    protected Material m_CurMaterial;

    protected Mesh m_Mesh;
    protected OptimizationMeshContainer m_Container;

    /// <summary>
    /// Finds or adds the MeshRenderer once, and assigns the material only when m_Material has
    /// changed since the last call.
    /// </summary>
    protected void CreateMeshRendererIfNeeded()
    {
        if (m_MeshRenderer == null)
        {
            m_MeshRenderer = GetComponent<MeshRenderer>();

            if (m_MeshRenderer == null)
            {
                m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
        }

        if (m_CurMaterial != m_Material)
        {
            m_CurMaterial = m_Material;

            m_MeshRenderer.sharedMaterial = m_CurMaterial;
        }
    }

    /// <summary>
    /// Finds or adds the MeshFilter; this must run before PassDataToMesh, which writes to
    /// m_MeshFilter.
    /// </summary>
    protected void CreateMeshFilterIfNeeded()
    {
        if (m_MeshFilter == null)
        {
            m_MeshFilter = GetComponent<MeshFilter>();

            if (m_MeshFilter == null)
            {
                m_MeshFilter = gameObject.AddComponent<MeshFilter>();
            }
        }
    }

    public virtual OptimizationMeshContainer BuildData()
    {
        var result = new OptimizationMeshContainer();

        var children = new List<Transform>();
        children.AddRange(GameObjectHelper.GetChildTransforms(transform));
        result.Vectors = new Vector3[children.Count];
        for (var i = 0; i < result.Vectors.Length; i++)
        {
            result.Vectors[i] = children[i].localPosition;
        }

        if (m_GenerateUv)
        {
            result.uv = new Vector2[children.Count];
            for (var i = 0; i < result.Vectors.Length; i++)
            {
                result.uv[i] = result.Vectors[i];
            }
        }

        result.Colors = new Color32[children.Count];
        for (var i = 0; i < result.Colors.Length; i++)
        {
            // Colours are sampled at each child's world position, while vertices use local
            // positions.
            result.Colors[i] = GetColor(children[i].position);
        }

        result.Normals = new Vector3[children.Count];

        var triangulator = new PolygonTriangulator2D(result.Vectors);

        result.Triangles = triangulator.Triangulate().ToArray();

        // UVs map the bounding box of the points onto 0 to 1; for example, with x from -1 to 3, a
        // point at x = 1 gets u = 0.5.
        if (result.Vectors.Length > 0)
        {
            result.uv = new Vector2[children.Count];

            Vector2 min = new Vector2(result.Vectors[0].x, result.Vectors[0].y);
            Vector2 max = new Vector2(result.Vectors[0].x, result.Vectors[0].y);

            foreach (var point in result.Vectors)
            {
                if (point.x < min.x)
                    min.x = point.x;
                if (point.y < min.y)
                    min.y = point.y;

                if (point.x > max.x)
                    max.x = point.x;
                if (point.y > max.y)
                    max.y = point.y;
            }

            for (var i = 0; i < result.Vectors.Length; i++)
            {
                result.uv[i] =  new Vector2((result.Vectors[i].x - min.x) / (max.x - min.x), (result.Vectors[i].y - min.y) / (max.y - min.y));
            }
        }
        return result;
    }

    /// <summary>
    /// Flat fill: the first configured colour, or white when the list is null or empty.
    /// </summary>
    protected virtual Color GetColor(Vector3 position)
    {
        var result = Color.white;

        if (m_Colors != null && m_Colors.Count > 0)
        {
            result = m_Colors[0];
        }

        return result;
    }

    protected void PassDataToMesh(OptimizationMeshContainer result)
    {
        if (m_Mesh == null)
        {
            m_Mesh = new Mesh();
        }

        // Clearing first drops the old triangles, so fewer vertices can be assigned without
        // indices going out of range.
        m_Mesh.Clear();
        m_Mesh.vertices = result.Vectors;
        m_Mesh.colors32 = result.Colors;
        m_Mesh.triangles = result.Triangles;
        m_Mesh.uv = result.uv;
        // Normals are recalculated here, so the container's Normals array is not used by this
        // method.
        m_Mesh.RecalculateNormals();
        m_Mesh.RecalculateBounds();

        m_MeshFilter.mesh = m_Mesh;
    }
}
