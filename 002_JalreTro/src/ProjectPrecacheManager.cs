/*
 * A per-project singleton with the same serialized caches and name index of dynamic objects.
 * PrefabsManager asks it after the global cache, and duplicate names keep the last entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectPrecacheManager : AdvancedMonoBehaviour
{
    public static ProjectPrecacheManager Instance = null;

    [SerializeField]
    protected Sprite[] m_Sprites;
    [SerializeField]
    protected Texture[] m_Textures;
    [SerializeField]
    protected GameObject[] m_Prefabs;
    [SerializeField]
    protected GameObject[] m_DynamicObjects;

    protected Dictionary<string, GameObject> m_DynamicObjectsDic = new Dictionary<string, GameObject>();

    protected void Awake()
    {
        this.InstanceStart(ref Instance);

        foreach (var o in m_DynamicObjects)
        {
            m_DynamicObjectsDic[o.name] = o;
        }
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    /// <summary>
    /// Unknown names return null, so PrefabsManager goes on to its own table.
    /// </summary>
    public GameObject GetDynamicObject(string n)
    {
        if (m_DynamicObjectsDic.ContainsKey(n))
        {
            return m_DynamicObjectsDic[n];
        }
        return null;
    }
}
