/*
 * Drives whole save and load cycles around the modules. Hooks on every InteractableObject and on
 * the floor, character and auto-destroy managers run before and after each step, and unreused
 * pooled objects and unused assets are freed after a load. The single-player routine loads the
 * per-world save and then the shared save, and adds date-limited objects afterwards. On failure it
 * clears all saves and falls back to DefaultLoadModule. Saving writes the shared save first and
 * leaves its objects out of the per-world save.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/////////////////
//LOADING_WORLD
/////////////////

public class DefaultEditorRoutine: SaveLoadRoutineBase
{
    protected string m_World;

    public DefaultEditorRoutine(string world)
    {
        m_World = world;
    }


    public override void Load()
    {
        PreLoad();

        // Loads the world returned by World.Instance.GetWorld(), not m_World, which is used only
        // for saving.
        new DefaultLoadModule(World.Instance.GetWorld()).Load();

        PostLoad();
    }

    public override void Save()
    {
        PreSave();

        new EditorSaveModule("Default", m_World).Save();

        PostSave();
    }
}

public class SaveLoadRoutineBase
{
    //PrevLoad(overrided)
    //PostLoad
    //destroyOldObjects
    //freeUpMemory

    //PrevSave
    //PostSave

    public virtual void Load()
    {
        //load logics here
    }

    //Must be overrided to perform legal save
    public virtual void Save()
    {
        //save logics here
    }

    //Used in change world and on loading new level 
    public virtual void PoolObjects()
    {
        // The module is created only for MoveObjectsToPool; the pool it fills is static, so it
        // outlives this instance.
        new LoadModuleBase().MoveObjectsToPool();
    }

    protected void PreLoad()
    {
        // Null checks let this run before the floor and character managers exist, unlike PreSave.
        if (FloorsManager.Instance != null) { FloorsManager.Instance.EnableAllFloors(true); }
        if (CharacterSelection.Instance != null) { CharacterSelection.Instance.PreAction(); }
        foreach (InteractableObject o in GameObject.FindObjectsOfType<InteractableObject>()) { o.PreLoad(); }
    }

    protected virtual void PostLoad()
    {
        // Pooled objects the load did not reuse are destroyed before garbage collection and asset
        // unloading, so their memory can be released in the same pass.
        DestroyPooledOldObjects();
        FreeUpMemory();

        foreach (InteractableObject o in GameObject.FindObjectsOfType<InteractableObject>()) { o.PostLoad(); }
        AutoDestroyObjectsManager.Instance.PostLoad();
        CharacterSelection.Instance.PostAction(false);
    }

    public void FreeUpMemory()
    {
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    protected void PreSave()
    {
        FloorsManager.Instance.EnableAllFloors(true);
        CharacterSelection.Instance.PreAction();
        foreach (InteractableObject o in GameObject.FindObjectsOfType<InteractableObject>()) { o.PreSave(); }
        AutoDestroyObjectsManager.Instance.PreSave();
    }

    protected virtual void PostSave()
    {
        CharacterSelection.Instance.PostAction(true);
        foreach (InteractableObject o in GameObject.FindObjectsOfType<InteractableObject>()) { o.PostSave(); }

        // PreSave enabled every floor; afterwards only the camera's current floor is shown again.
        FloorsManager.Instance.EnableSingleFloor(CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
    }

    protected void DestroyPooledOldObjects()
    {
        // ClearPool works on the static pool and the pool root, so a fresh module instance is
        // enough.
        new LoadModuleBase().ClearPool();
    }

    protected virtual void DestroyPooledOldObject(GameObject p)
    {
        GameObject.DestroyImmediate(p);
    }

    ///super dopolnitelnoe
    //Checking worlds
    public void ResetSaves()
    {
        // Removes both shared saves and the per-world save of every world in
        // App.Instance.AllWorldNames.
        RegistryManager.Instance.Registry().Remove("ProjectShare");
        RegistryManager.Instance.Registry().Remove("PandoraShare");
        foreach (string world in App.Instance.AllWorldNames) //dejstvitelno vse
        {
            RegistryManager.Instance.Registry().Remove("Save_" + world);
        }
    }

    public bool HasSaves()
    {
        // True if any of the keys that ResetSaves removes exists.
        bool hasSaves = RegistryManager.Instance.Registry().Exist("ProjectShare");
        hasSaves = hasSaves ||  RegistryManager.Instance.Registry().Exist("PandoraShare");
        foreach (string world in App.Instance.AllWorldNames) //dejstvitelno vse
        {
            hasSaves = hasSaves ||  RegistryManager.Instance.Registry().Exist("Save_" + world);
        }
        return hasSaves;
    }
    
    public void ResetSavesByVersion(string version)
    {
        try
        {
            // Reads every save and compares only its Version field. Empty strings, meaning no
            // save, are skipped, and an empty or missing version counts as 0. A single mismatch,
            // for example a stored 3 against a current 4, throws, and the catch wipes every save;
            // so does any other failure, such as unparsable JSON.
            List<string> jsons = new List<string>();
            jsons.Add(RegistryManager.Instance.Registry().Load("ProjectShare"));
            jsons.Add(RegistryManager.Instance.Registry().Load("PandoraShare"));
            foreach (string world in App.Instance.AllWorldNames) //dejstvitelno vse
            {
                jsons.Add(RegistryManager.Instance.Registry().Load("Save_" + world));
            }


            foreach (string json in jsons)
            {
                if (json != string.Empty)
                {
                    SaveVersionData v = JsonUtility.FromJson<SaveVersionData>(json);
                    if (v.Version == null || v.Version == string.Empty)
                    {
                        v.Version = "0";
                    }

                    if (v.Version != version)
                    {
                        Debug.Log(v.Version + " vs " + version);
                        throw new Exception("Old saves");
                    }
                }
            }
        }
        catch (Exception e)
        {
            ResetSaves();
        }
    }

    ///////////////////////
    //////CLEANING WORLD
    //////////////////////

    public void CleanWorld(bool hard)
    {
        // In hard mode the whole pool is then destroyed, otherwise pooled objects stay for reuse.
        // The prefab cache and unused assets are released in both cases.
        new SaveLoadRoutineBase().PoolObjects(); //pool vse do destroya chtoby destroyu harakteru stali
        if (hard)
        {
            new SaveLoadRoutineBase().DestroyPooledOldObjects();
        }
        PrefabsManager.Instance.Clear();
        new SaveLoadRoutineBase().FreeUpMemory();
    }
}

/// <summary>
/// One seasonal save. From and To bound an inclusive window compared with AdvancedTime's
/// GetTimeInt, Save is a resource name under Save/Additionals, and Project is matched against the
/// world name.
/// </summary>
[Serializable]
public class AdditionalsByDateDataEntity
{
    public int From;
    public int To;
    public string Save;
    public string Project;
}

[Serializable]
public class CalendarEntity
{
    public int From;
    public int To;
    public string Prefab;
}

/// <summary>
/// Layout of the AdditionalsByDate text asset; LoadAdditionals reads only Objects.
/// </summary>
[Serializable]
public class AdditionalsByDateData
{
    public CalendarEntity[] Calendars;
    public AdditionalsByDateDataEntity[] Objects;
}


public class SinglePlayerRoutine: SaveLoadRoutineBase
{
    protected string m_World;

    public SinglePlayerRoutine(string world)
    {
        m_World = world;
    }

    /// <summary>
    /// If loading throws, the error is logged and reported, all saves and the pool are cleared, and
    /// LoadInternal runs once more; a second failure is not caught here.
    /// </summary>
    public override void Load()
    {
        Benchmark.Start("Load data");
        try
        {
            LoadInternal();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            AnalyticsManager.LogException(e, "Loading " + m_World);
            ResetSaves();
            DestroyPooledOldObjects();
            LoadInternal();
        }
        Benchmark.Stop("Load data");
    }

    protected void LoadInternal()
    {
        PreLoad();

        // Outside play mode only DefaultLoadModule is used.
        if (!App.Instance.PlayMode)
        {
            new DefaultLoadModule(m_World).Load();
        }
        else
        {
            bool hasExeprion = false;
            // A per-world save that fails to load counts as an error, and a missing one is
            // replaced by DefaultLoadModule. The shared save loads only when no error occurred.
            // Any error wipes all saves, destroys the pool and loads the default world without the
            // shared save.
            LoadResult worldLR = new ReleaseLoadModule(m_World).Load();
            if (worldLR == LoadResult.Error)
            {
                hasExeprion = true;
            }
            if (worldLR == LoadResult.JsonNotExist)
            {
                new DefaultLoadModule(m_World).Load();
            }
            
            if (!hasExeprion)
            {
                if (new ProjectShareLoadModule().Load() == LoadResult.Error)
                {
                    hasExeprion = true;
                }
            }

            if (hasExeprion)
            {
                new SaveLoadRoutineBase().ResetSaves();
                CleanWorld(true);
                new DefaultLoadModule(m_World).Load();
            }
            
            // Seasonal objects are added in every play-mode case, including after a reset.
            LoadAdditionals();
        }

        PostLoad();
    }

    protected void LoadAdditionals()
    {
        // An entry applies when its Project equals this world and the time value lies within From
        // and To inclusive; with From 10 and To 20, both 10 and 20 match but 21 does not.
        int timeInt = AdvancedTime.Instance.GetTimeInt();
        AdditionalsByDateData data =  JsonUtility.FromJson<AdditionalsByDateData>(Resources.Load<TextAsset>("Save/Additionals/" + "AdditionalsByDate").text);
        foreach (AdditionalsByDateDataEntity e in data.Objects)
        {
            if (m_World == e.Project)
            {
                if (timeInt >= e.From && timeInt <= e.To)
                {
                    SaveData saveData = JsonUtility.FromJson<SaveData>(Resources.Load<TextAsset>("Save/Additionals/" + e.Save).text);
                    // The first object of the seasonal save identifies it. If its truncated id is
                    // X, an existing dynamic object with truncated id X or X followed by Marker
                    // means the save is already present, so it is not added again on every load.
                    bool hasAlready = false;
                    string id = RegistratorNamesAndIds.TruncateId(saveData.DynamicObjects[0].Id);
                    foreach (DynamicObject d in RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjects().Values)
                    {
                        string id2 = RegistratorNamesAndIds.TruncateId(d.GetId());

                        if (id == id2 || id + "Marker" == id2)
                        {
                            hasAlready = true;
                        }
                    }

                    if (!hasAlready)
                    {
                        // Only LoadDynamicObjects is used, so nothing already in the world is
                        // pooled or reset.
                        new LoadModuleBase().LoadDynamicObjects(saveData);
                    }
                }
            }
        }
    }

    public override void Save()
    {
        // Saving is skipped for an empty world name or before the floor and camera managers exist.
        if (m_World != string.Empty)
        {
            if (FloorsManager.Instance != null)
            {
                if (CameraControll.Instance != null)
                {
                    try
                    {
                        PreSave();
                        // The shared save goes first. The objects it wrote are handed to the
                        // release module as skip sets, so they are left out of the per-world save.
                        ProjectShareSaveModule psm = new ProjectShareSaveModule();
                        psm.Save();
                        HashSet<DynamicObject> shareDOs = psm.GetSavedDynamicObjects();
                        HashSet<StaticObject> shareSOs = psm.GetSavedStaticObjects();
                        ReleaseSaveModule rsm = new ReleaseSaveModule(m_World);
                        rsm.SetSkipDynamicObjects(shareDOs);
                        rsm.SetSkipStaticObjects(shareSOs);
                        rsm.Save();
                        PostSave();
                    }
                    catch (Exception e)
                    {
                        // Any failure is reported and every save is removed, so the next play-mode
                        // load falls back to DefaultLoadModule.
                        AnalyticsManager.LogException(e, "Saving " + m_World);
                        ResetSaves();
                        PostSave();
                    }
                }
            }
        }
    }
}
