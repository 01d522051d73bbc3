/*
 * Replaces a SpriteRenderer with a mesh built from the sprite's geometry, and stores two tint
 * colours in that mesh's vertex data. The first colour goes into the vertex colours. The second is
 * split across uv2 (red, green) and uv3 (blue, alpha), because each uv channel holds only two
 * values. Start builds the mesh once. SetColors, unless bypassed, stores the colours (swapped when
 * inverted) and rewrites the per-vertex arrays. This component creates the mesh and destroys it
 * along with itself.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class DragonSpriteConverter : ColorDragonFlipZetBase
{
    [SerializeField]
    protected Color         m_Color1;

    [SerializeField]
    protected Color         m_Color2;

    /// <summary>
    /// When set, SetColors leaves the serialized colours unchanged.
    /// </summary>
    [SerializeField] 
    protected bool          m_BypassColoring;

    [SerializeField] 
    protected DragonViewType m_SecColorType;

    [SerializeField] 
    protected bool          m_InvertColors;

    /// <summary>
    /// Per-vertex arrays kept so they can be rewritten; they exist only after CreateMesh has found
    /// a SpriteRenderer.
    /// </summary>
    protected Color[]       m_Color;
    protected Vector2[]     m_Color21;
    protected Vector2[]     m_Color22;
    protected Mesh          m_Mesh;
    
    public virtual void SetColors( Color c1, Color c2 )
    {
        if (!m_BypassColoring)
        {
            if (m_InvertColors)
            {
                m_Color1 = c2;
                m_Color2 = c1;
            }
            else
            {
                m_Color1 = c1;
                m_Color2 = c2;
            }
            RefreshColor();
        }
    }

    public override void Start()
    {       
        CreateMesh();
    }

    protected virtual void RefreshColor()
    {
        // Before the mesh is built this does nothing, and colours set earlier are picked up when
        // CreateMesh reads m_Color1 and m_Color2.
        if (m_Color!=null)
        {
            for ( int i = 0 ; i < m_Color.Length ; i++ )
            {
                m_Color[i] = m_Color1;
            }

            for ( int i = 0 ; i < m_Color21.Length ; i++ )
            {
                m_Color21[i] = new Vector2( m_Color2.r, m_Color2.g );
            }

            for ( int i = 0 ; i < m_Color22.Length ; i++ )
            {
                m_Color22[i] = new Vector2( m_Color2.b, m_Color2.a );
            }

            m_Mesh.uv2 = m_Color21;
            m_Mesh.uv3 = m_Color22;
            m_Mesh.colors = m_Color;
        }
    }
    
    protected void CreateMesh()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr!=null)
        {
            if (sr.sprite == null)
            {
                Debug.Log( name );
                return;
            }
            Vector2[] sprite_vertices = sr.sprite.vertices;
            Vector3[] vertices = new Vector3[sprite_vertices.Length];
            for ( int i = 0 ; i < vertices.Length ; i++ )
            {
                // The renderer sits on this same object, so converting through world space gives
                // back the sprite-space positions.
                vertices[i] = transform.InverseTransformPoint(sr.transform.TransformPoint( sprite_vertices[i] ));
            }

            m_Color = new Color[vertices.Length];
            for ( int i = 0 ; i < m_Color.Length ; i++ )
            {
                m_Color[i] = m_Color1;
            }

            Vector2[] uv = sr.sprite.uv;

            ushort[] index = sr.sprite.triangles;
            // Sprite triangles are ushort indices, but Mesh.triangles needs an int array, so each
            // index is widened one by one.
            int[] i2 = new int[index.Length];
            for ( int i = 0 ; i < i2.Length ; i++ )
            {
                i2[i] = index[i];
            }

            m_Color21 = new Vector2[vertices.Length];
            m_Color22 = new Vector2[vertices.Length];
            
            for ( int i = 0 ; i < m_Color21.Length ; i++ )
            {
                m_Color21[i] = new Vector2( m_Color2.r, m_Color2.g );
            }

            for ( int i = 0 ; i < m_Color22.Length ; i++ )
            {
                m_Color22[i] = new Vector2( m_Color2.b, m_Color2.a );
            }

            m_Mesh = new Mesh();
            m_Mesh.vertices = vertices;
            m_Mesh.uv2 = m_Color21;
            m_Mesh.uv3 = m_Color22;
            m_Mesh.colors = m_Color;
            m_Mesh.uv = uv;
            m_Mesh.triangles = i2;

            // The sprite renderer is removed before the MeshFilter and MeshRenderer are added,
            // because Unity allows only one renderer per GameObject.
            DestroyImmediate( sr );
            MeshFilter mf = gameObject.AddComponent<MeshFilter>();
            MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
            mf.sharedMesh = m_Mesh;
            // Every converted part gets the same ColorDragon material from the optimization
            // manager.
            mr.sharedMaterial = OptimizationManager.Instance.GetMaterial( OptimizedSpriteMaterialType.ColorDragon_Material );
        }
    }

    /// <summary>
    /// Inspector button that rewrites the colour arrays from the current fields, skipping the
    /// bypass and invert flags; the mesh must already be built.
    /// </summary>
    [Button("Refresh mesh")]
    public void RenRefreshMesh()
    {
        for ( int i = 0 ; i < m_Color.Length ; i++ )
        {
            m_Color[i] = m_Color1;
        }

        for ( int i = 0 ; i < m_Color21.Length ; i++ )
        {
            m_Color21[i] = new Vector2( m_Color2.r, m_Color2.g );
        }

        for ( int i = 0 ; i < m_Color22.Length ; i++ )
        {
            m_Color22[i] = new Vector2( m_Color2.b, m_Color2.a );
        }

        m_Mesh.uv2 = m_Color21;
        m_Mesh.uv3 = m_Color22;
        m_Mesh.colors = m_Color;
    }
    
    protected void OnDestroy()
    {
        // The mesh was created in code rather than loaded, so it is destroyed here explicitly.
        if ( m_Mesh != null )
        {
            DestroyImmediate( m_Mesh );
            m_Mesh = null;
        }
    }

    public DragonViewType GetSecColorType()
    {
        return m_SecColorType;
    }
}
