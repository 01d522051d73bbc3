using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Rendering;
#endif

public class SvgCombinerPacker : InstantSvgPolygonToMeshOptimization
{
    public static readonly float NormalLength = 0.0085f;
    public string m_PrefabPath;
    public string m_MeshPath;

    [Button("Unpack")]
    public void UPK()
    {
        Unpack();
    }

    protected void Unpack()
    {
    }

    protected override void BeforeSetMesh(OptimizationMeshContainer container)
    {
        List<Vector3> vectorsl = new List<Vector3>();
        vectorsl.AddRange(container.Vectors);
        List<Color32> colorsl = new List<Color32>();
        colorsl.AddRange(container.Colors);
        List<Vector3> normalsl = new List<Vector3>();
        normalsl.AddRange(container.Normals);
        List<int> trianglesl = new List<int>();
        trianglesl.AddRange(container.Triangles);

        Optimize(ref vectorsl, ref normalsl, ref colorsl, ref trianglesl);

        container.Vectors = vectorsl.ToArray();
        container.Colors = colorsl.ToArray();
        container.Triangles = trianglesl.ToArray();
        container.Normals = null;
    }

    public static void Optimize(ref List<Vector3> vectors, ref List<Vector3> normals, ref List<Color32> colors, ref List<int> triangles)
    {
        Debug.Log("Optimize");
        for (int n = 0; n < vectors.Count; ++n)
        {
            vectors[n] += NormalLength * normals[n];
        }

        var vecsarray = new List<Vector3>();
        vecsarray.AddRange(vectors);
        var colorsarray = new List<Color32>();
        colorsarray.AddRange(colors);

        int i = 0;
        while (i < vecsarray.Count)
        {
            int j = -1;
            for (int k = 0; k < i; k++)
            {
                if (vecsarray[i] == vecsarray[k])
                {
                    if (colorsarray[i].Equals(colorsarray[k]))
                    {
                        j = k;
                        break;
                    }
                }
            }

            if (j != -1)
            {
                // fix triangles 
                for (int l = 0; l < triangles.Count; l++)
                {
                    if (triangles[l] == i)
                    {
                        triangles[l] = j;
                    }
                    else if (triangles[l] > i)
                    {
                        triangles[l] -= 1;
                    }
                }

                vecsarray.RemoveAt(i);
                colorsarray.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        vectors.Clear();
        vectors.AddRange(vecsarray.ToArray());
        colors.Clear();
        colors.AddRange(colorsarray.ToArray());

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
