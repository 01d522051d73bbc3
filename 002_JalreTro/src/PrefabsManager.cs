/*
 * Resolves prefab names to GameObjects, first from the two precache managers, then from a table of
 * names to paths used with Resources.Load, with each load cached. The table is read from two JSON
 * text resources holding parallel key and value arrays, paired by index. BuildList rebuilds it
 * from the Resources/Prefabs folder on disk, and Save writes it back in the same two-file form.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Maps a short prefab name to its path under Prefabs, without the extension.
/// </summary>
public class PrefabsManagerData
{
    public Dictionary<string, string> Keys = new Dictionary<string, string>();
}

/// <summary>
/// JsonUtility cannot serialize a dictionary, so keys and values are each stored as a plain string
/// array in their own file.
/// </summary>
[Serializable]
public class PrefabsManagerSaveData
{
    [SerializeField]
    public string[] Values;
}

public class PrefabsManager : AdvancedMonoBehaviour
{
    public static PrefabsManager Instance = null;

    protected Dictionary<string, GameObject> m_Loaded = new Dictionary<string, GameObject>();
    protected PrefabsManagerData m_Available = new PrefabsManagerData();

    protected void Awake()
    {
        this.InstanceStart(ref Instance);

        Load();
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    /// <summary>
    /// Collects every file path under the folder as path-to-path first. It then replaces the table
    /// with short-name-to-relative-path entries for .prefab files only.
    /// </summary>
    public void BuildList()
    {
        m_Available.Keys.Clear();

        string searchDir = Application.dataPath + "/Resources/Prefabs";
        FillSet(searchDir);

        var keys = m_Available.Keys;
        m_Available.Keys = new Dictionary<string, string>();

        foreach (var key in keys.Keys)
        {
            if (key.EndsWith(".prefab"))
            {
                // Example: searchDir + "\Units\Tank.prefab" gives res "Units\Tank" and key "Tank".
                // Only backslashes split the name, and two prefabs with the same file name keep
                // whichever came last.
                string res = key.Substring(searchDir.Length + 1, key.Length - searchDir.Length - 1);
                res = res.Replace(".prefab", string.Empty);

                int last = res.LastIndexOf("\\");
                string snd = res;
                if (last >= 0)
                {
                    snd = res.Substring(last + 1, res.Length - last - 1);
                }

                m_Available.Keys[snd] = res;
            }
        }
    }

    /// <summary>
    /// Entry i of the key file pairs with entry i of the value file. Both text resources must
    /// exist, and the value array must be at least as long as the key array.
    /// </summary>
    protected void Load()
    {
        m_Available.Keys.Clear();

        var jk = UnityEngine.Resources.Load<TextAsset>("Prefabs/PrefabKeys");
        var jv = UnityEngine.Resources.Load<TextAsset>("Prefabs/PrefabValues");
        PrefabsManagerSaveData ki = JsonUtility.FromJson<PrefabsManagerSaveData>(jk.text);
        PrefabsManagerSaveData vi = JsonUtility.FromJson<PrefabsManagerSaveData>(jv.text);

        for(int i = 0; i < ki.Values.Length; i++)
        {
            m_Available.Keys[ki.Values[i]] = vi.Values[i];
        }
    }

    /// <summary>
    /// Both files are written from the same enumeration of the same dictionary, so index i matches
    /// in each, which Load relies on.
    /// </summary>
    protected void Save()
    {
        {
            PrefabsManagerSaveData outData = new PrefabsManagerSaveData();
            List<string> vals = new List<string>();
            foreach (var v in m_Available.Keys.Keys)
            {
                vals.Add(v);
            }
            outData.Values = vals.ToArray();
            string jsonStr = JsonUtility.ToJson(outData);
            File.WriteAllBytes(Application.dataPath + "/Resources/Prefabs/PrefabKeys.txt", System.Text.Encoding.ASCII.GetBytes(jsonStr));
        }

        {
            PrefabsManagerSaveData outData = new PrefabsManagerSaveData();
            List<string> vals = new List<string>();
            foreach (var v in m_Available.Keys.Keys)
            {
                vals.Add(m_Available.Keys[v]);
            }
            outData.Values = vals.ToArray();
            string jsonStr = JsonUtility.ToJson(outData);
            File.WriteAllBytes(Application.dataPath + "/Resources/Prefabs/PrefabValues.txt", System.Text.Encoding.ASCII.GetBytes(jsonStr));
        }
    }

    /// <summary>
    /// Recurses depth-first, adding files found in each subdirectory but not those directly in
    /// sDir. Any file-system error silently ends the scan at the level where it is caught.
    /// </summary>
    protected void FillSet(string sDir)
    {
        try
        {
            foreach (string d in Directory.GetDirectories(sDir))
            {
                foreach (string f in Directory.GetFiles(d))
                {
                    m_Available.Keys[f] = f;
                }
                FillSet(d);
            }

        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Lookup order is the global cache, then the project cache, then the table, and both cache
    /// instances must exist. Unknown keys return null. A load is stored in m_Loaded even when it is
    /// null, and a null entry is loaded again on the next call.
    /// </summary>
    public GameObject GetPrefab(string key)
    {
        GameObject go = GlobalPrecacheManager.Instance.GetDynamicObject(key);
        if (go == null)
        {
            go = ProjectPrecacheManager.Instance.GetDynamicObject(key);
        }

        string stk;
        if (go == null && m_Available.Keys.TryGetValue(key, out stk))
        {
            m_Loaded.TryGetValue(key, out go);

            if (go == null)
            {
                // Stored paths use backslashes, so they are turned into forward slashes for Resources.Load.
                go = Resources.Load<GameObject>("Prefabs/" + stk.Replace("\\", "/"));
                m_Loaded[key] = go;
            }
        }

        return go;
    }

    /// <summary>
    /// Drops only the loaded prefabs; the name table stays.
    /// </summary>
    public void Clear()
    {
        m_Loaded.Clear();
    }
}
