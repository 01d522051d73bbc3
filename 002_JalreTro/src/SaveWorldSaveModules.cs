/*
 * Serializes the live world to JSON and stores it in one of three places: the registry under
 * FullSave, a timestamped text file under Assets/Resources/Save, or the registry under Save_ plus
 * the world name. FullSaveModule collects the version, camera position, floor, dynamic objects and
 * static objects. The release module can leave out given objects.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;

//SaveModules
public class EditorRegistrySaveModule: FullSaveModule
{
    public override void Save()
    {
        string json = BuilSaveJson();
        RegistryManager.Instance.Registry().Save("FullSave", json);
        Debug.Log("Save full to registry");
    }
}

public class EditorSaveModule : FullSaveModule
{
    private string m_Path;
    protected string m_World;

    public EditorSaveModule(string path, string world)
    {
        m_Path = path;
        m_World = world;
    }

    public override void Save()
    {
        if (m_World != string.Empty)
        {
            string json = BuilSaveJson();
            int epoch = EpochTime.GetTime();
            // For world Forest, path Default and epoch 12345 the file is
            // Assets/Resources/Save/Forest/Default/12345_Forest_DefaultLevelData.txt; an empty
            // world name writes nothing.
            File.WriteAllText("Assets/Resources/Save/" + m_World + "/" + m_Path + "/" + epoch + "_" + m_World + "_DefaultLevelData.txt", json);
        }
    }
}

public class FullSaveModule : SaveModuleBase
{
    public override string BuilSaveJson()
    {
        SaveData s = new SaveData();

        // This is the version that ResetSavesByVersion later compares against.
        s.Version = App.Instance.SaveFileVersion;
        s.CameraPosition = (float3)CameraControll.Instance.GetLocalPosition();
        s.Floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor();


        //dynamicObjects
        BuildSaveDataForDynamic(RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjectsArrayCopy(), s);

        //staticObjects
        BuildSaveDataForStatics(RegisterManager.Instance.GetComponent<StaticObjectsRegistrator>().GetObjectsArrayCopy(), s);

        return JsonUtility.ToJson(s);
    }
}

public class ReleaseSaveModule : FullSaveModule
{
    protected string m_World;
    protected HashSet<DynamicObject> m_SkipDynamicObjects = new HashSet<DynamicObject>();
    protected HashSet<StaticObject> m_SkipStaticObjects = new HashSet<StaticObject>();

    public ReleaseSaveModule(string world)
    {
        m_World = world;
    }

    public override void Save()
    {
        string json = BuilSaveJson();
        RegistryManager.Instance.Registry().Save("Save_" + m_World, json);
    }

    protected override DynamicObjectSaveData SaveDynamicObject(DynamicObject o)
    {
        // Objects in the skip set return null instead of save data.
        if (m_SkipDynamicObjects.Contains(o))
        {
            return null;
        }
        return base.SaveDynamicObject(o);
    }

    protected override ObjectsStatesSaveData SaveStaticObject(StaticObject o)
    {
        if (m_SkipStaticObjects.Contains(o))
        {
            return null;
        }
        return base.SaveStaticObject(o);
    }

    /// <summary>
    /// Stores the caller's set itself, not a copy.
    /// </summary>
    public void SetSkipDynamicObjects(HashSet<DynamicObject> set)
    {
        m_SkipDynamicObjects = set;
    }

    public void SetSkipStaticObjects(HashSet<StaticObject> set)
    {
        m_SkipStaticObjects = set;
    }
}
