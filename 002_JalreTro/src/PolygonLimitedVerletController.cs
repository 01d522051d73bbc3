/*
 * Keeps points inside the polygon of m_Polygon by overriding Limit. Start triangulates the
 * polygon's local points once. Limit then returns a point unchanged if it lies in any triangle.
 * Otherwise it moves the point to the nearest edge point plus a capped outward distance, leaving
 * it at most m_Lim outside.
 */
using UnityEngine;

public class PolygonLimitedVerletController: VerletController
{
    [SerializeField]
    protected PolygonCollider2D m_Polygon;

    [SerializeField]
    protected float m_Mul = 0.5f;
    [SerializeField]
    protected float m_Lim = 0.7f;

    protected int[] m_Triangles;
    public override void Start()
    {
        Vector2[] vector2s = m_Polygon.points;
        Vector3[] vector3s = new Vector3[vector2s.Length];
        for (int i = 0; i < vector2s.Length; ++i)
        {
            vector3s[i] = vector2s[i];
        }
        PolygonTriangulator2D triangulator = new PolygonTriangulator2D(vector3s);
        m_Triangles = triangulator.Triangulate().ToArray();
    }
    protected override Vector2 Limit(Vector3 p3, bool hard)
    {
        Vector3 orig = p3;
        Vector3 off = (Vector3)m_Polygon.offset;
        // The point is taken into the collider transform's local space and the polygon offset is
        // subtracted there, where the points and triangles live.
        p3 = m_Polygon.transform.worldToLocalMatrix.MultiplyPoint3x4(p3) - off;
        Vector2[] po = m_Polygon.points;
        for (int i = 0; i < m_Triangles.Length; i += 3)
        {
            if (Geometry.PointInTriangle(p3, po[m_Triangles[i]], po[m_Triangles[i + 1]], po[m_Triangles[i + 2]]))
            {
                return orig;
            }
        }
        Vector2 pos = p3;
        float dist = float.MaxValue;
        for (int i = 0; i < po.Length; ++i)
        {
            // The modulo closes the loop with the edge from the last point back to the first.
            var result = Geometry.PointDistanceToSegmentSqr(po[i], po[(i + 1) % po.Length], p3);
            if (dist > result.Distance)
            {
                dist = result.Distance;
                pos = result.Position;
            }
        }
        Vector2 v = (Vector2)p3 - pos;
        float f = v.magnitude;
        v.Normalize();
        float f2 = 0f;
        if (hard)
        {
            f2 = Mathf.Min(f, m_Lim);
        }
        else
        {
            // Soft mode eases the overshoot. A distance of 0.5 with m_Lim 0.7 and m_Mul 0.5 gives
            // f = 1.5, whose square root is 1.2247, so the point stays about 0.22 outside. Any
            // distance past 0.7 gives about 0.30.
            f = 1f + Mathf.Min(f, m_Lim);
            f2 = Mathf.Pow(f, m_Mul) - 1f;
        }
        pos = pos + v * f2;
        return m_Polygon.transform.localToWorldMatrix.MultiplyPoint3x4((Vector3)pos + off);
    }
}
