// Stand-in for UnityEngine's Physics2D queries, Collider2D family (Box, Polygon) and RaycastHit2D: real 2D geometry in world space through each collider's transform; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit2D converts implicitly to bool, true when a collider was hit; this stub
    /// struct has no such conversion, so code that writes if (hit) will not compile against it.
    /// </summary>
    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        public Collider2D collider { get => m_Collider; set => m_Collider = value; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>
        /// usedByComposite is only stored here, and no query reads it; in Unity a collider used by
        /// a CompositeCollider2D is merged into the composite and is not queried on its own.
        /// </summary>
        public bool isTrigger, usedByEffector, usedByComposite;

        /// <summary>The world shape: closed loops filled even-odd, plus circles (x, y, radius) joined to them.</summary>
        internal virtual void Shape(List<Vector2[]> loops, List<Vector3> circles) { }
        internal Vector2 World(Vector2 local) { Vector3 p = transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f)); return new Vector2(p.x, p.y); }

        void Get(out List<Vector2[]> loops, out List<Vector3> circles) { loops = new List<Vector2[]>(); circles = new List<Vector3>(); Shape(loops, circles); }

        public Bounds bounds
        {
            get
            {
                Get(out var loops, out var circles);
                float z = transform.position.z, x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                foreach (var l in loops) foreach (var p in l) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
                foreach (var c in circles) { x0 = Math.Min(x0, c.x - c.z); y0 = Math.Min(y0, c.y - c.z); x1 = Math.Max(x1, c.x + c.z); y1 = Math.Max(y1, c.y + c.z); }
                if (x0 > x1) return new Bounds(transform.position, Vector3.zero);
                return new Bounds(new Vector3((x0 + x1) / 2f, (y0 + y1) / 2f, z), new Vector3(x1 - x0, y1 - y0, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point) { Get(out var loops, out var circles); return Inside(loops, circles, point); }
        static bool Inside(List<Vector2[]> loops, List<Vector3> circles, Vector2 point)
        {
            foreach (var c in circles) if ((point.x - c.x) * (point.x - c.x) + (point.y - c.y) * (point.y - c.y) <= c.z * c.z) return true;
            bool inside = false;
            foreach (var l in loops)
                for (int i = 0, j = l.Length - 1; i < l.Length; j = i++)
                    if ((l[i].y > point.y) != (l[j].y > point.y) && point.x < (l[j].x - l[i].x) * (point.y - l[i].y) / (l[j].y - l[i].y) + l[i].x) inside = !inside;
            return inside;
        }

        /// <summary>Distance along the unit direction to the first boundary crossing (0 when the origin is inside); false when missed.</summary>
        internal bool Cast(Vector2 o, Vector2 d, float maxDist, out float dist, out Vector2 normal)
        {
            dist = float.MaxValue; normal = -d;
            Get(out var loops, out var circles);
            if (Inside(loops, circles, o)) { dist = 0f; return true; }
            foreach (var l in loops)
                for (int i = 0, j = l.Length - 1; i < l.Length; j = i++)
                {
                    Vector2 a = l[j], e = l[i] - a;
                    float den = d.x * e.y - d.y * e.x;
                    if (Math.Abs(den) < 1e-9f) continue;
                    Vector2 ao = a - o;
                    float t = (ao.x * e.y - ao.y * e.x) / den, s = (ao.x * d.y - ao.y * d.x) / den;
                    if (t < 0f || s < 0f || s > 1f || t >= dist) continue;
                    dist = t;
                    var n = new Vector2(-e.y, e.x).normalized;
                    normal = Vector2.Dot(n, d) > 0f ? -n : n;
                }
            foreach (var c in circles)
            {
                Vector2 oc = o - new Vector2(c.x, c.y);
                float b = Vector2.Dot(oc, d), q = oc.sqrMagnitude - c.z * c.z, disc = b * b - q;
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t >= dist) continue;
                dist = t; normal = (oc + d * t).normalized;
            }
            return dist <= maxDist;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override void Shape(List<Vector2[]> loops, List<Vector3> circles)
        {
            float x = size.x / 2f, y = size.y / 2f;
            loops.Add(new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) });
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        /// <summary>The first path's points.</summary>
        public Vector2[] points { get => m_Paths.Count > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; set => SetPath(0, value); }
        public int pathCount
        {
            get => m_Paths.Count;
            set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); if (value >= 0 && m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value); }
        }
        public void SetPath(int index, Vector2[] points) { if (index >= m_Paths.Count) pathCount = index + 1; m_Paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone(); }
        internal override void Shape(List<Vector2[]> loops, List<Vector3> circles)
        {
            foreach (var path in m_Paths)
            {
                if (path.Length < 3) continue;
                var w = new Vector2[path.Length];
                for (int i = 0; i < w.Length; i++) w[i] = World(path[i]);
                loops.Add(w);
            }
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        static List<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            var r = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                float z = c.transform.position.z;
                if (z >= minDepth && z <= maxDepth) r.Add(c);
            }
            return r;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            foreach (var c in Candidates(layerMask, minDepth, maxDepth)) if (c.OverlapPoint(point)) return c;
            return null;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var all = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        /// <summary>Hits sorted by distance; a collider holding the origin is hit at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return hits.ToArray();
            if (distance < 0f) distance = float.PositiveInfinity;
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                if (!c.Cast(origin, d, distance, out float t, out Vector2 n)) continue;
                if (t == 0f && !queriesStartInColliders) continue;
                hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance, centroid = origin + d * t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = GetRayIntersectionAll(ray, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        /// <summary>A 3D ray against the colliders, each lying in the z plane of its transform; sorted by distance along the ray.</summary>
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            Vector3 o = ray.origin, d = ray.direction.normalized;
            foreach (var c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                float t;
                if (Math.Abs(d.z) < 1e-7f) { if (Math.Abs(o.z - c.transform.position.z) > 1e-5f) continue; t = 0f; }
                else t = (c.transform.position.z - o.z) / d.z;
                if (t < 0f || t > distance) continue;
                Vector3 p = o + d * t;
                if (!c.OverlapPoint(new Vector2(p.x, p.y))) continue;
                hits.Add(new RaycastHit2D { collider = c, point = new Vector2(p.x, p.y), normal = new Vector2(-d.x, -d.y).normalized, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance, centroid = new Vector2(p.x, p.y) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
