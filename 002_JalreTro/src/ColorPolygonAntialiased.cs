/*
 * Extends the polygon with a border of width m_Width that fades out. The vertices form three rings
 * of the child points. The first ring is triangulated as the fill, and the second is a copy with
 * the same colours that forms the inner edge of the border. The third is pushed out along each
 * corner's bisector with alpha zero, and two triangles per edge join the second and third rings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorPolygonAntialiased : ColorPolygon
{
    [SerializeField]protected bool m_CCW;
    [SerializeField]protected float m_Width;

    public override OptimizationMeshContainer BuildData()
    {
        var result = new OptimizationMeshContainer();
        var children = new List<Transform>();
        children.AddRange(GameObjectHelper.GetChildTransforms(transform));
        int count = children.Count;
        int threeCount = count * 3;

        var pointsPolys = new Vector3[count];
        result.Vectors = new Vector3[threeCount];
        for (var i = 0; i < count; i++)
        {
            var p = children[i];
            var pos = p.localPosition;
            pointsPolys[i] = pos;
            result.Vectors[i] = pos;
            result.Vectors[i + count] = pos;
            result.Vectors[i + 2 * count] = pos;
        }

        for (var i = 0; i < count; i++)
        {
            Vector3 corner = result.Vectors[(i + 1) % count];
            Vector3 cur = result.Vectors[i];
            Vector3 corner_b = result.Vectors[(i - 1 + count) % count];

            Vector3 ab = (corner - cur).normalized;
            Vector3 cb = (corner_b - cur).normalized;

            // This is the corner's bisector. The 2D cross-product test flips it at corners turning
            // the other way, so every offset lands on the same side of the outline, and m_CCW
            // chooses that side for the opposite winding.
            Vector3 normal = 0.5f * (ab + cb);
            normal.Normalize();
            if (Vector2.Dot(new Vector2(cb.y, -cb.x), ab) < 0)
            {
                normal = -normal;
            }

            if (m_CCW)
            {
                normal = -normal;
            }

            // Dividing by the sine of half the corner angle keeps the border m_Width thick along
            // both edges; a right angle gives a sine of 0.707, so that corner moves 1.41 widths.
            float scale = Mathf.Sqrt((1 + Vector2.Dot(ab, -cb)) * 0.5f);
            normal *= (1f / scale);

            result.Vectors[i + 2 * count] += m_Width * normal;
        }

        result.Colors = new Color32[threeCount];
        for (var i = 0; i < count; i++)
        {
            var c = GetColor(children[i].position);
            result.Colors[i] = c;
            result.Colors[i + count] = c;
            c.a = 0;
            result.Colors[i + 2 * count] = c;
        }

        result.Normals = new Vector3[threeCount];
        //triangles

        var triangulator = new PolygonTriangulator2D(pointsPolys);

        var tr = triangulator.Triangulate().ToArray();
        result.Triangles = new int[tr.Length + count * 6];
        for (int i = 0; i < tr.Length; ++i)
        {
            result.Triangles[i] = tr[i];
        }
        for (int i = 0; i < count; ++i)
        {
            int temp = tr.Length + i * 6;

            int nextStep = (i + 1) % count;

            // Each edge from i to next gets two triangles: (outer i, inner i, inner next) and
            // (outer i, inner next, outer next). With four points and i = 3, these are 11, 7, 4
            // and 11, 4, 8.
            result.Triangles[temp] = count + count + i;
            result.Triangles[temp + 1] = count + i;
            result.Triangles[temp + 2] = count + nextStep;

            result.Triangles[temp + 3] = result.Triangles[temp];
            result.Triangles[temp + 4] = result.Triangles[temp + 2];
            result.Triangles[temp + 5] = count + count + nextStep;
        }

        return result;
    }
}
