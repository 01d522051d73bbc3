/*
 * Temporarily swaps the materials on a character. The manager singleton maps a material to a
 * source material through paired arrays. CharacterMaterializer keeps at most two effects: a
 * running one at index 0 and a pending one at index 1. The pending effect starts only after the
 * running effect's Update returns false and it has been destroyed. Each MaterializerBase replaces
 * renderer materials on Start with its own copies and, on Destroy, puts the originals back and
 * destroys the copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMaterializationManager : AdvancedMonoBehaviour
{
    public static CharacterMaterializationManager Instance;

    [SerializeField]
    protected Material[] m_Target;
    [SerializeField]
    protected Material[] m_Source;

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }

    protected void Destroy()
    {
        InstanceStop(ref Instance);
    }

    private void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Matches by shader, not by material, so any material using the same shader as m_Target[i]
    /// gets m_Source[i]. The arrays must be paired by index, and null is returned when no shader
    /// matches.
    /// </summary>
    public  Material GetSource(Material m)
    {
        for (int i = 0; i < m_Target.Length; i++)
        {
            Debug.Log("> " + m_Target[i].name +" " +m_Target[i].GetHashCode()+" "+m.name+" "+m.GetHashCode());
            if (m_Target[i].shader == m.shader)
                return m_Source[i];
        }
        return null;
    }

}

public class CharacterMaterializer : InteractableObject
{
    /// <summary>
    /// Index 0 is the running effect and index 1, if present, is the single pending effect.
    /// </summary>
    protected List<MaterializerBase> m_Materializers = new List<MaterializerBase>();

    public void CreateNew(MaterializerBase m)
    {
        m.SetParent(this);

        // Keeps only the running effect, so a newer request replaces any pending one. For example,
        // with [A, B] queued, CreateNew(C) leaves [A, C], and B is never started or destroyed.
        if(m_Materializers.Count>1)
        {
            MaterializerBase currentEffect = m_Materializers[0];

            m_Materializers.Clear();
            m_Materializers.Add(currentEffect);
        }

        m_Materializers.Add(m);
        
        // The new effect starts at once only when nothing was running; otherwise it waits for
        // Update.
        if(m_Materializers.Count == 1)
        {
            m.Start();
        }
    }

    public void Stop()
    {
        if (m_Materializers.Count > 1)
        {
            MaterializerBase currentEffect = m_Materializers[0];

            m_Materializers.Clear();
            m_Materializers.Add(currentEffect);
        }

        // The running effect is told to stop; it leaves the list only when its Update later
        // returns false.
        if (m_Materializers.Count == 1)
        {
            m_Materializers[0].Stop();
        }
    }

    private void Update()
    {
        if(m_Materializers.Count>0)
        {
            // Returning false means the effect is finished; it is then cleaned up, and the next
            // one starts.
            if (m_Materializers[0].Update() == false)
            {
                m_Materializers[0].Destroy();
                m_Materializers.RemoveAt(0);

                if (m_Materializers.Count == 1)
                {
                    m_Materializers[0].Start();
                }
            }
        }
    }
}

public class MaterializerBase
{
    protected CharacterMaterializer m_Parent;
    /// <summary>
    /// Maps each original shared material to its replacement. Renderers that share a material
    /// therefore share one copy.
    /// </summary>
    protected Dictionary<Material, Material> m_Materials = new Dictionary<Material, Material>();

    public void SetParent(CharacterMaterializer m)
    {
        m_Parent = m;
    }

    public virtual void Start()
    {
        m_Parent.GetParentObject().RunChildsObjectScope<Renderer>((s) =>
        {
            Material m = s.sharedMaterial;
            // A replacement is made only once per original material, no matter how many renderers
            // use it.
            if (!m_Materials.ContainsKey(m))
            {
                Material material = CreateMaterial(m);
                // A null result leaves that renderer's material unchanged.
                if (material != null)
                {
                    m_Materials[m] = material;
                }
            }

            if (m_Materials.ContainsKey(m))
            {
                s.sharedMaterial = m_Materials[m];
            }
        });
    }

    public virtual Material CreateMaterial(Material m)
    {
        return GameObject.Instantiate<Material>(m);
    }

    public virtual void Destroy()
    {
        m_Parent.GetParentObject().RunChildsObjectScope<Renderer>((s) =>
        {
            // Replacement-to-original lookup by scanning the values; a material that is not a
            // replacement is kept as it is.
            Material m = s.sharedMaterial;
            foreach (Material mm in m_Materials.Keys)
            {
                if(m_Materials[mm] == m)
                {
                    m = mm;
                }
            }
            // This restoring pass visits every Renderer child, as Start does.
            s.sharedMaterial = m;
        });

        foreach (Material m in m_Materials.Keys)
        {
            GameObjectHelper.Destroy(m_Materials[m]);
        }

        m_Materials.Clear();
    }

    public virtual void Stop()
    {
    }

    /// <summary>
    /// The base version always returns true, so it never finishes by itself; CharacterMaterializer
    /// removes an effect only when Update returns false.
    /// </summary>
    public virtual bool Update()
    {
        return true;
    }
}

public class SimpleAdditionalTextureMaterializer : MaterializerBase
{
    public override Material CreateMaterial(Material m)
    {
        // The source is chosen by shader through the manager, and null is returned when there is
        // no match.
        Material source = CharacterMaterializationManager.Instance.GetSource(m);
        Debug.Log(m.name + " " + source);
        if (source!=null)
        {                
               // Works on a copy so the shared source asset is not changed. The original's main
               // texture, offset and scale are copied over so the new shader still draws the same
               // sprite.
               source = GameObject.Instantiate<Material>(source);
            source.mainTexture = m.mainTexture;
            source.mainTextureOffset = m.mainTextureOffset;
            source.mainTextureScale = m.mainTextureScale;
        }
        return source;
    }

}
