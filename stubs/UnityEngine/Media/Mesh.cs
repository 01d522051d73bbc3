// Stand-in for UnityEngine's Mesh and MeshFilter: vertex data kept in arrays, with real bounds and normals computation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[][] m_Uv = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        Color[] m_Colors = new Color[0];
        List<int[]> m_Sub = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }
        /// <summary>
        /// This is always true here. In Unity, a mesh imported without Read/Write enabled reports
        /// false.
        /// </summary>
        public bool isReadable => true;
        public Rendering.IndexFormat indexFormat { get; set; }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector2[] uv { get => Copy(m_Uv[0]); set => m_Uv[0] = Copy(value); }
        public Vector2[] uv2 { get => Copy(m_Uv[1]); set => m_Uv[1] = Copy(value); }
        public Vector2[] uv3 { get => Copy(m_Uv[2]); set => m_Uv[2] = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
        public Color32[] colors32
        {
            get { var r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
            set { m_Colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i]; }
        }
        /// <summary>All submeshes' triangles; assigning sets a single submesh and recalculates the bounds.</summary>
        public int[] triangles
        {
            get { var l = new List<int>(); foreach (var s in m_Sub) l.AddRange(s); return l.ToArray(); }
            // Indices are not checked against the vertex count. Unity rejects triangles that refer
            // to vertices out of range.
            set { m_Sub = new List<int[]> { Copy(value) }; RecalculateBounds(); }
        }

        public void Clear(bool keepVertexLayout = true)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Colors = new Color[0];
            for (int i = 0; i < m_Uv.Length; i++) m_Uv[i] = new Vector2[0];
            m_Sub = new List<int[]> { new int[0] };
            m_Bounds = default(Bounds);
        }
        public void RecalculateBounds() => m_Bounds = Renderer.BoundsOf(m_Vertices, m_Vertices.Length);
        /// <summary>Smooth normals: each vertex gets the normalised sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var t in m_Sub)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = m_Vertices[t[i]], e1 = m_Vertices[t[i + 1]] - a, e2 = m_Vertices[t[i + 2]] - a;
                    var f = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
                    n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        public void MarkDynamic() { }
        /// <summary>
        /// Optimize leaves the data as it is. Unity's Optimize reorders vertices and indices for
        /// the GPU, so their order can change there.
        /// </summary>
        public void Optimize() { }

        internal void CopyFrom(Mesh s)
        {
            m_Vertices = Copy(s.m_Vertices); m_Normals = Copy(s.m_Normals); m_Colors = Copy(s.m_Colors);
            m_Uv = new Vector2[s.m_Uv.Length][];
            for (int i = 0; i < m_Uv.Length; i++) m_Uv[i] = Copy(s.m_Uv[i]);
            m_Sub = new List<int[]>();
            foreach (var t in s.m_Sub) m_Sub.Add(Copy(t));
            m_Bounds = s.m_Bounds;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Shared, m_Owned;
        public Mesh sharedMesh { get => m_Shared; set => m_Shared = value; }
        /// <summary>This filter's own mesh: a copy of the shared mesh made on first access (a new mesh if none).</summary>
        public Mesh mesh
        {
            get
            {
                if ((object)m_Owned == null || m_Owned != m_Shared)
                {
                    var m = new Mesh();
                    if (m_Shared != null) { m.CopyFrom(m_Shared); m.name = m_Shared.name + " Instance"; }
                    m_Shared = m_Owned = m;
                }
                return m_Owned;
            }
            set => m_Shared = m_Owned = value;
        }
        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            m_Owned = null;
        }
    }
}
