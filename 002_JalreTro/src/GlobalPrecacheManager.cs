/*
 * A scene-wide singleton that keeps serialized sprites, textures and prefabs referenced, and
 * indexes dynamic objects by name. PrefabsManager asks this index first. Awake registers the
 * instance and builds the index, and a later entry with a duplicate name replaces the earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalPrecacheManager : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Sprite[] m_Sprites;
    [SerializeField]
    protected Texture[] m_Textures;
    [SerializeField]
    protected GameObject[] m_Prefabs;
    [SerializeField]
    protected GameObject[] m_DynamicObjects;

    public static GlobalPrecacheManager Instance = null;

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
    /// Unknown names return null instead of throwing, which lets PrefabsManager fall through to the
    /// next source.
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
