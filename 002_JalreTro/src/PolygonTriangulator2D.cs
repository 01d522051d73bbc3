/*
 * Triangulates a simple polygon (no self-crossings, holes or repeated loops) by ear clipping in
 * the XY plane; z is ignored. The points may be given in either winding. Triangulate returns
 * indices into the given array, three per triangle, n - 2 triangles for n points (fewer when a
 * corner on a straight line has to be dropped, as no empty triangle is added), each wound
 * clockwise as seen from -z, which is the side Unity's default camera shows. Fewer than three
 * points give no triangles.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolygonTriangulator2D
{
    protected Vector2[] m_Points;

    public PolygonTriangulator2D(Vector3[] points)
    {
        m_Points = new Vector2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            m_Points[i] = points[i];
        }
    }

    public List<int> Triangulate()
    {
        List<int> result = new List<int>();
        int n = m_Points.Length;
        if (n < 3)
        {
            return result;
        }

        // Twice the signed area: positive for a counterclockwise polygon.
        float area = 0f;
        for (int i = 0; i < n; i++)
        {
            Vector2 a = m_Points[i];
            Vector2 b = m_Points[(i + 1) % n];
            area += a.x * b.y - b.x * a.y;
        }
        float winding = area >= 0f ? 1f : -1f;

        List<int> left = new List<int>();
        for (int i = 0; i < n; i++)
        {
            left.Add(i);
        }

        // Each pass over the remaining points clips one ear; a pass with no proper ear (only
        // possible with degenerate input) clips a flat or the first point so the loop ends.
        while (left.Count > 3)
        {
            int count = left.Count;
            int clip = -1;
            int flat = -1;
            for (int i = 0; i < count && clip < 0; i++)
            {
                int prev = left[(i + count - 1) % count];
                int cur = left[i];
                int next = left[(i + 1) % count];
                float turn = Geometry.Cross(m_Points[prev], m_Points[cur], m_Points[next]) * winding;
                if (turn == 0f && flat < 0)
                {
                    flat = i;
                }
                if (turn > 0f && IsEar(left, prev, cur, next))
                {
                    clip = i;
                }
            }

            if (clip < 0)
            {
                clip = flat >= 0 ? flat : 0;
            }
            int p = left[(clip + count - 1) % count];
            int c = left[clip];
            int nx = left[(clip + 1) % count];
            if (Geometry.Cross(m_Points[p], m_Points[c], m_Points[nx]) != 0f)
            {
                AddTriangle(result, p, c, nx, winding);
            }
            left.RemoveAt(clip);
        }

        if (Geometry.Cross(m_Points[left[0]], m_Points[left[1]], m_Points[left[2]]) != 0f)
        {
            AddTriangle(result, left[0], left[1], left[2], winding);
        }
        return result;
    }

    /// <summary>
    /// No other remaining point lies inside or on the triangle; points at the same place as a
    /// corner don't count.
    /// </summary>
    protected bool IsEar(List<int> left, int prev, int cur, int next)
    {
        Vector2 a = m_Points[prev];
        Vector2 b = m_Points[cur];
        Vector2 c = m_Points[next];
        foreach (int k in left)
        {
            Vector2 p = m_Points[k];
            if (k == prev || k == cur || k == next || p == a || p == b || p == c)
            {
                continue;
            }
            if (Geometry.PointInTriangle(p, a, b, c))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An ear turns the same way as the polygon, so a counterclockwise polygon's ears are reversed
    /// to come out clockwise.
    /// </summary>
    protected static void AddTriangle(List<int> result, int a, int b, int c, float winding)
    {
        result.Add(a);
        result.Add(winding > 0f ? c : b);
        result.Add(winding > 0f ? b : c);
    }
}
