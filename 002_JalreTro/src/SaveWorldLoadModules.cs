/*
 * Loads saves from the local registry: a per-world save under Save_ plus the world name, and a
 * shared save under a fixed name. Missing or unreadable data is reported as JsonNotExist so the
 * caller can fall back. A shared load only adds objects on top of the world already loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReleaseLoadModule : FullLoadModule
{
    protected string m_World;

    public ReleaseLoadModule(string w)
    {
        m_World = w;
    }

    public override LoadResult Load()
    {
        string data = RegistryManager.Instance.Registry().Load("Save_" + m_World);
        // An empty string is taken to mean no save exists for this world.
        if (data == string.Empty)
        {
            return LoadResult.JsonNotExist;
        }

        return Load(data);
    }
}

public class ProjectShareLoadModule : ShareLoadModuleBase
{
    public ProjectShareLoadModule()
    {
        m_FileName = "ProjectShare";
    }
}

public class ShareLoadModuleBase: LoadModuleBase
{
    protected string m_FileName;

    public override LoadResult Load()
    {
        string data = string.Empty;
        try
        {
            data = RegistryManager.Instance.Registry().Load(m_FileName);
            if (data == string.Empty) //esli netu fila ahahahahah
            {
                return LoadResult.JsonNotExist;
            }
        }
        catch (Exception e)
        {
            return LoadResult.JsonNotExist;
        }

        return Load(data);
    }

    /// <summary>
    /// Skips pooling, static resets and camera settings, so it layers objects onto what the world
    /// load built.
    /// </summary>
    protected override void Load(SaveData data)
    {
        AccuairePool();
        LoadDynamicObjects(data);
    }

    /// <summary>
    /// Sources are tried in order: a pooled object, then an object already registered under the
    /// full id, which is moved into place instead of duplicated, then a new prefab instance.
    /// </summary>
    protected override GameObject GetObjectSource(DynamicObjectSaveData e)
    {
        GameObject soruce = null;

        string key = RegistratorNamesAndIds.TruncateId(e.Id);

        // //firstly looking for in pool
        if (m_Pooled.ContainsKey(key))
        {
            List<DynamicObject> list = m_Pooled[key];
            if (list.Count > 0)
            {
                soruce = list[list.Count - 1].gameObject;
                list.RemoveAt(list.Count - 1);
            }

            if (list.Count == 0)
            {
                m_Pooled.Remove(key);
            }
        }
        else
        {
            //then we can to find objects that exist in exemplar
            ObjectBase finded = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(e.Id);
            if (finded != null)
            {
                soruce = finded.gameObject;
            }

            if (soruce == null)
            {
                GameObject prefab = PrefabsManager.Instance.GetPrefab(key);
                if (prefab != null)
                {
                    soruce = GameObject.Instantiate(prefab);
                }
            }
        }

        return soruce;
    }
}
