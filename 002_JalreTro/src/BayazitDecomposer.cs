/*
 * Splits a simple polygon into convex pieces with Bayazit's method, for the physics polygons'
 * separating-axis tests. The outline is made counterclockwise first. At the first reflex corner
 * (one turning clockwise) the two edges meeting there are extended into the polygon until they
 * hit its outline. If a corner lies between the two hits, the polygon is cut along the diagonal
 * to the best visible one of them (a reflex corner whose own wedge also contains the cut is
 * preferred, as one cut then fixes both, then the nearest); if both hits land on the same edge,
 * the cut goes to a new point halfway between them. Both parts are split again until no reflex
 * corner is left. Pieces come out counterclockwise and share the cut points. A convex input comes
 * back as one piece; fewer than three points come back unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BayazitDecomposer
{
    const int MaxDepth = 256;

    public static List<List<Vector2>> ConvexPartition(List<Vector2> vertices)
    {
        List<Vector2> polygon = new List<Vector2>(vertices);
        if (SignedArea(polygon) < 0f)
        {
            polygon.Reverse();
        }
        List<List<Vector2>> result = new List<List<Vector2>>();
        Partition(polygon, result, 0);
        return result;
    }

    static void Partition(List<Vector2> poly, List<List<Vector2>> result, int depth)
    {
        int n = poly.Count;
        if (depth > MaxDepth)
        {
            throw new System.InvalidOperationException("BayazitDecomposer: the polygon is not simple");
        }

        for (int i = 0; i < n && n > 3; i++)
        {
            if (!IsReflex(poly, i))
            {
                continue;
            }

            Vector2 pi = At(poly, i);
            // The continuation of edge (i - 1, i) beyond i, and of edge (i + 1, i) beyond i.
            Vector2 lowerDir = pi - At(poly, i - 1);
            Vector2 upperDir = pi - At(poly, i + 1);
            float lowerT = float.MaxValue, upperT = float.MaxValue;
            Vector2 lowerHit = pi, upperHit = pi;
            int lowerIndex = -1, upperIndex = -1;

            for (int j = 0; j < n; j++)
            {
                int j1 = (j + 1) % n;
                if (j == i || j1 == i)
                {
                    continue;
                }
                float t, s;
                // The lower ray keeps a hit on the far end of an edge (the edge's end index is
                // stored), the upper ray one on the near end (the start index is stored), so a ray
                // through a corner puts that corner among the candidates.
                if (RayHitsEdge(pi, lowerDir, poly[j], poly[j1], out t, out s) && s > 0f && s <= 1f && t < lowerT)
                {
                    lowerT = t;
                    lowerHit = pi + lowerDir * t;
                    lowerIndex = j1;
                }
                if (RayHitsEdge(pi, upperDir, poly[j], poly[j1], out t, out s) && s >= 0f && s < 1f && t < upperT)
                {
                    upperT = t;
                    upperHit = pi + upperDir * t;
                    upperIndex = j;
                }
            }

            if (lowerIndex < 0 || upperIndex < 0)
            {
                continue;
            }

            List<Vector2> first = new List<Vector2>();
            List<Vector2> second = new List<Vector2>();

            int best = -1;
            if (lowerIndex != (upperIndex + 1) % n)
            {
                // Candidates run from lowerIndex forward to upperIndex.
                int last = upperIndex < lowerIndex ? upperIndex + n : upperIndex;
                float bestScore = 0f;
                for (int k = lowerIndex; k <= last; k++)
                {
                    int j = k % n;
                    if (j == i || !CanSee(poly, i, j))
                    {
                        continue;
                    }
                    float score = 1f / ((At(poly, j) - pi).sqrMagnitude + 1f);
                    if (IsReflex(poly, j))
                    {
                        // i lies in j's own wedge, between the continuations of j's edges.
                        bool fixesBoth = Geometry.Cross(At(poly, j - 1), At(poly, j), pi) >= 0f && Geometry.Cross(At(poly, j + 1), At(poly, j), pi) <= 0f;
                        score += fixesBoth ? 3f : 2f;
                    }
                    else
                    {
                        score += 1f;
                    }
                    if (score > bestScore)
                    {
                        bestScore = score;
                        best = j;
                    }
                }
            }

            if (best >= 0)
            {
                AddRange(poly, i, best, first);
                AddRange(poly, best, i, second);
            }
            else
            {
                Vector2 cut = (lowerHit + upperHit) * 0.5f;
                AddRange(poly, i, upperIndex, first);
                first.Add(cut);
                second.Add(cut);
                AddRange(poly, lowerIndex, i, second);
            }

            // The smaller part first, which keeps the recursion shallow.
            if (first.Count > second.Count)
            {
                List<Vector2> swap = first;
                first = second;
                second = swap;
            }
            Partition(first, result, depth + 1);
            Partition(second, result, depth + 1);
            return;
        }

        result.Add(poly);
    }

    /// <summary>
    /// Ray origin + dir * t (t &gt; 0) against segment a + (b - a) * s; false when parallel.
    /// </summary>
    static bool RayHitsEdge(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b, out float t, out float s)
    {
        Vector2 e = b - a;
        float denom = dir.x * e.y - dir.y * e.x;
        t = s = 0f;
        if (denom == 0f)
        {
            return false;
        }
        Vector2 d = a - origin;
        t = (d.x * e.y - d.y * e.x) / denom;
        s = (d.x * dir.y - d.y * dir.x) / denom;
        return t > 0f;
    }

    /// <summary>
    /// The diagonal i-j leaves both corners into the polygon and crosses or touches no edge that
    /// doesn't end at i or j.
    /// </summary>
    static bool CanSee(List<Vector2> poly, int i, int j)
    {
        int n = poly.Count;
        if (!InCone(poly, i, At(poly, j)) || !InCone(poly, j, At(poly, i)))
        {
            return false;
        }
        Vector2 a = At(poly, i);
        Vector2 b = At(poly, j);
        for (int k = 0; k < n; k++)
        {
            int k1 = (k + 1) % n;
            if (k == i || k1 == i || k == j || k1 == j)
            {
                continue;
            }
            if (Geometry.SegmentToSegmentIntersection(a, b, poly[k], poly[k1]).Intersects)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Whether the direction from corner i to p points into the polygon's inside angle at i.
    /// </summary>
    static bool InCone(List<Vector2> poly, int i, Vector2 p)
    {
        Vector2 prev = At(poly, i - 1);
        Vector2 cur = At(poly, i);
        Vector2 next = At(poly, i + 1);
        if (Geometry.Cross(prev, cur, next) >= 0f)
        {
            return Geometry.Cross(cur, p, prev) > 0f && Geometry.Cross(p, cur, next) > 0f;
        }
        return !(Geometry.Cross(cur, p, next) >= 0f && Geometry.Cross(p, cur, prev) >= 0f);
    }

    static bool IsReflex(List<Vector2> poly, int i)
    {
        return Geometry.Cross(At(poly, i - 1), At(poly, i), At(poly, i + 1)) < 0f;
    }

    /// <summary>
    /// Corners from index 'from' forward to 'to', both included, wrapping around.
    /// </summary>
    static void AddRange(List<Vector2> poly, int from, int to, List<Vector2> target)
    {
        int n = poly.Count;
        for (int k = from; ; k = (k + 1) % n)
        {
            target.Add(poly[k]);
            if (k == to)
            {
                break;
            }
        }
    }

    static Vector2 At(List<Vector2> poly, int i)
    {
        int n = poly.Count;
        return poly[((i % n) + n) % n];
    }

    static float SignedArea(List<Vector2> poly)
    {
        float area = 0f;
        for (int i = 0; i < poly.Count; i++)
        {
            Vector2 a = poly[i];
            Vector2 b = poly[(i + 1) % poly.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return area * 0.5f;
    }
}
