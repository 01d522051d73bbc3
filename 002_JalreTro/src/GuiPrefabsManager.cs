/*
 * Loads interface prefabs from Resources/LargeDataPrefabs and keeps one instance per key. Set
 * replaces an entry only when the stored instance's name differs from the requested prefab, so
 * asking again for the same prefab keeps the existing instance where it is. UnSet and UnLoadAll
 * destroy instances immediately, and UnLoadAll ends with a memory cleanup through
 * SaveLoadRoutineBase.
 */
using UnityEngine;
using System.Collections.Generic;



public class GuiPrefabsManager : AdvancedMonoBehaviour
{
    public static GuiPrefabsManager Instance;

    [SerializeField] protected Transform m_IslandParent;
    [SerializeField] protected Transform m_MapParent;
    [SerializeField] protected Transform m_IntroParent;

    protected GameObject m_Intro;

    protected Dictionary<string, GameObject> m_Objects = new Dictionary<string, GameObject>();

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    public GameObject Set(string key, string prefab, string guiTransformName)
    {
        // Looks up the parent by name among m_Gui's children with Transform.Find and returns that
        // parent, not the new instance.
        Transform guiTransform = GlobalDestinationManager.Instance.m_Gui.Find(guiTransformName);

        Set(key, prefab, guiTransform);

        return guiTransform.gameObject;
    }

    public void Set(string key, string n, Transform p)
    {
        if (m_Objects.ContainsKey(key) && m_Objects[key].name != n)
        {
            DestroyImmediate(m_Objects[key]);
            m_Objects.Remove(key);
        }

        if (!m_Objects.ContainsKey(key))
        {
            var go = Instantiate(Resources.Load<GameObject>("LargeDataPrefabs/" + n));
            // Instantiate gives the copy a (Clone) suffix. Renaming it to n is what lets the name
            // check above match on later calls.
            go.name = n;

            go.transform.SetParent(p);
            go.transform.Identity();

            // The prefab root must have a RectTransform.
            go.GetComponent<RectTransform>().Identity();

            m_Objects[key] = go;
        }
    }

    public void UnSet(string key)
    {
        if (m_Objects.ContainsKey(key))
        {
            DestroyImmediate(m_Objects[key]);
            m_Objects.Remove(key);
        }
    }

    public bool Contains(string key)
    {
        return m_Objects.ContainsKey(key);
    }

    public void Load()
    {
        Set("Intro", "Intro_Prefab", m_IntroParent);
        Set("Map", "Map_Prefab", m_MapParent);
    }

    public void UnLoadAll()
    {
        List<GameObject> removes = new List<GameObject>();

        foreach (var g in m_Objects.Values)
        {
            removes.Add(g);
        }

        foreach (var g in removes)
        {
            DestroyImmediate(g);
        }

        m_Objects.Clear();

		new SaveLoadRoutineBase().FreeUpMemory();
    }
}
