/*
 * Combines the meshes of child vector parts into one mesh on this object, then destroys the
 * children. Parts are sorted by world z from highest to lowest. Their vertices, recoloured vertex
 * colours and offset triangles are then appended in that order. The inherited colour methods are
 * overridden as empty, so the merged mesh is never rebuilt or recoloured.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DragonSvgMerge : DragonSpriteConverter
{
    public void Merge()
    {
        List<MeshFilter> mfs = new List<MeshFilter>();

        RunChilds<MeshFilter>( delegate(MeshFilter mf )
        {
            if (mf.GetComponent<MeshRenderer>()!=null && mf.sharedMesh!=null)
            {
                mfs.Add( mf );
            }
        });

        mfs.Sort( new Comparison<MeshFilter>(delegate(MeshFilter a, MeshFilter b)
        {
            // The order is descending z, so a part at z 2 comes before a part at z 1.
            return b.transform.position.z.CompareTo(a.transform.position.z);
        }));

        List<Vector3> vertices = new List<Vector3>();
        List<Color> colors = new List<Color>();
        List<int> index = new List<int>();

        Material mat = null;

        foreach( MeshFilter mf in mfs )
        {
            MeshRenderer mr = mf.GetComponent<MeshRenderer>();
            DragonSvgConverter converter = mf.GetComponent<DragonSvgConverter>();

            if ( mr != null && mf.sharedMesh != null && converter!=null)
            {
                // Each part's triangle indices are shifted by the vertex count so far; if the
                // first part has 100 vertices, the second part's index 0 becomes 100.
                int current_index = vertices.Count;

                Vector3[] v = mf.sharedMesh.vertices;
                for ( int i = 0 ; i < v.Length ; i++ )
                {
                    // Positions are moved into this object's local space, so the merged mesh sits
                    // where the parts were.
                    v[i] = transform.InverseTransformPoint(mf.transform.TransformPoint( v[i] ));
                }
                vertices.AddRange( v );


                // A converter whose Start has not yet run has no colours, so it is started here
                // first.
                if (converter.GetColors()==null)
                    converter.Start();

                colors.AddRange( converter.GetColors() );

                
                int[] tr = mf.sharedMesh.triangles;
                for ( int i = 0 ; i < tr.Length ; i++ )
                {
                    tr[i] += current_index;
                }
                index.AddRange( tr );

                // The whole merged mesh uses the material of the last merged part, and each source
                // renderer is hidden.
                mat = mr.sharedMaterial;
                mr.enabled = false;
            }
        }

        // With no usable parts no mesh or renderer is added, but the children are still destroyed
        // below.
        if (vertices.Count>0)
        {
            MeshFilter mf = gameObject.AddComponent<MeshFilter>();
            MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
            m_Mesh = new Mesh();
            m_Mesh.MarkDynamic();
            m_Mesh.vertices = vertices.ToArray();
            m_Mesh.colors = colors.ToArray();
            m_Mesh.triangles = index.ToArray();
            mf.sharedMesh = m_Mesh;
            mr.sharedMaterial = mat;
        }

        foreach( Transform t in transform.GetChildTransforms() )
        {
            GameObject.DestroyImmediate(t.gameObject);
        }
    }

    public override void SetColors( Color c1, Color c2 )
    {
    }

    public override void Start()
    {
    }

    protected override void RefreshColor()
    {
    }
}
