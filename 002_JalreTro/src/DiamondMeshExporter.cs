/*
 * Simplifies a mesh before it is set: BeforeSetMesh copies the container arrays into lists,
 * Optimize pushes every vertex out along its normal and merges vertices with equal position and
 * colour, renumbering the triangle indices, and the results go back with normals left null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiamondMeshExporter : InstantSvgPolygonToMeshOptimization
{
    public void Pack(string color)
    {
    }

    /// <summary>
    /// How far each vertex moves along its normal before merging.
    /// </summary>
    public static readonly float NormalLength = 0.0085f;

    protected override void BeforeSetMesh(OptimizationMeshContainer container)
    {
        var v = new List<Vector3>();
        v.AddRange(container.Vectors);
        var c = new List<Color32>();
        c.AddRange(container.Colors);
        var n = new List<Vector3>();
        n.AddRange(container.Normals);
        var t = new List<int>();
        t.AddRange(container.Triangles);

        Optimize(ref v, ref n, ref c, ref t);

        container.Vectors = v.ToArray();
        container.Colors = c.ToArray();
        container.Triangles = t.ToArray();
        container.Normals = null;
    }

    public static void Optimize(ref List<Vector3> vectors, ref List<Vector3> normals, ref List<Color32> colors, ref List<int> triangles)
    {
        for (var i = 0; i < vectors.Count; i++) {
            // Normals are read by the same index, so they must cover every vertex.
            vectors[i] += NormalLength * normals[i];
        }

        var vOptimized = new List<Vector3>();
        vOptimized.AddRange(vectors);
        var cOptimized = new List<Color32>();
        cOptimized.AddRange(colors);

        // i advances only when vertex i has no earlier twin; otherwise that vertex is removed and
        // the new vertex at i is checked.
        for (var i = 0; i < vOptimized.Count;) {
            var index = -1;
            for (int j = 0; j < i; j++) {
                if (vOptimized[i] == vOptimized[j]) {
                    if (cOptimized[i].Equals(cOptimized[j])) {
                        index = j;
                        break;
                    }
                }
            }
            if (index == -1) {
                i++;
            } else {
                // Example: with vertices A, B, A of one colour, index 2 matches 0, so every 2 in
                // triangles becomes 0 and any 3 becomes 2 to follow the shift from RemoveAt.
                for (int j = 0; j < triangles.Count; j++) {
                    if (triangles[j] == i) {
                        triangles[j] = index;
                    } else if (triangles[j] > i) {
                        triangles[j]--;
                    }
                }
                vOptimized.RemoveAt(i);
                cOptimized.RemoveAt(i);
            }
        }

        vectors.Clear();
        vectors.AddRange(vOptimized.ToArray());
        colors.Clear();
        colors.AddRange(cOptimized.ToArray());
        normals.Clear();
    }

    public static bool LoadMesh(GameObject go, string n)
    {
        return false;
    }

    public static void PrepareMeshRenderer(GameObject go)
    {
    }
}
