/*
 * Recolours an existing vector mesh by blending each vertex's original colour with the two dragon
 * colours. The originals are kept, so every recolour starts from them.
 */
using UnityEngine;

public class DragonSvgConverter : DragonSpriteConverter
{
    protected Color[]   m_InitialColor;

    public override void Start()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        // MeshFilter.mesh returns this filter's own copy of the mesh, so recolouring leaves the
        // shared asset alone.
        m_Mesh = mf.mesh;
        mf.sharedMesh = m_Mesh;

        m_InitialColor = m_Mesh.colors;
        m_Color = new Color[m_InitialColor.Length];

        RefreshColor();
    }

    protected override void RefreshColor()
    {
        if (m_Mesh!=null)
        {
            for ( int i = 0 ; i < m_InitialColor.Length ; i++ )
            {
                Color c = m_InitialColor[i];

                // The red value weights colour 2 and blue minus red weights colour 1, and a colour
                // 1 alpha below 1 blends back toward the original. A blue vertex (0,0,1) becomes
                // colour 1, a white vertex becomes colour 2, and at alpha 0 the original colour is
                // kept.
                Color m = m_Color2 * c.r;
                
                m.r += Mathf.Lerp( 0, m_Color1.r, c.b - c.r );
                m.g += Mathf.Lerp( 0, m_Color1.g, c.b - c.r );
                m.b += Mathf.Lerp( 0, m_Color1.b, c.b - c.r );
                m.a = c.a;

                m.r = Mathf.Lerp( m.r, c.r, 1-m_Color1.a );
                m.g = Mathf.Lerp( m.g, c.g, 1-m_Color1.a );
                m.b = Mathf.Lerp( m.b, c.b, 1-m_Color1.a );

                m_Color[i] = m;
            }

            m_Mesh.colors = m_Color;
        }
    }

    public Color[] GetColors()
    {
        // Null until Start has run, which DragonSvgMerge checks for.
        return m_Color;
    }
}
