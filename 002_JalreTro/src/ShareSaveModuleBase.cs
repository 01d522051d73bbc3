/*
 * Saves a set of objects to a named registry file. BuilSaveJson stamps the save version, records
 * dynamic objects and then static ones, and serializes the result with JsonUtility. Subclasses set
 * m_FileName and supply the object arrays. Each object that passes through the save hooks is also
 * added to sets that callers can read afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShareSaveModuleBase : SaveModuleBase
{
    protected string m_FileName;

    public override void Save()
    {
        RegistryManager.Instance.Registry().Save(m_FileName, BuilSaveJson());
    }

    /// <summary>
    /// Both Get methods return null in this class, and the builders need arrays, so a subclass must
    /// override them before this runs.
    /// </summary>
    public override string BuilSaveJson()
    {
        SaveData data = new SaveData();
        data.Version = App.Instance.SaveFileVersion;

        DynamicObject[] dynObjects = GetDynamicObjects();
        BuildSaveDataForDynamic(dynObjects, data);

        StaticObject[] staticObjects = GetStaticObjects();
        BuildSaveDataForStatics(staticObjects, data);

        return JsonUtility.ToJson(data);
    }

    protected virtual DynamicObject[] GetDynamicObjects()
    {
        return null;
    }

    protected virtual StaticObject[] GetStaticObjects()
    {
        return null;
    }

    protected override DynamicObjectSaveData SaveDynamicObject(DynamicObject o)
    {
        m_SavedDynamicObjects.Add(o);
        return base.SaveDynamicObject(o);
    }

    protected override ObjectsStatesSaveData SaveStaticObject(StaticObject o)
    {
        // The object is added before the base decides, so the set includes static objects that
        // produce no states record.
        m_SavedStaticObjects.Add(o);
        return base.SaveStaticObject(o);
    }

    public HashSet<DynamicObject> GetSavedDynamicObjects()
    {
        return m_SavedDynamicObjects;
    }

    public HashSet<StaticObject> GetSavedStaticObjects()
    {
        return m_SavedStaticObjects;
    }

    /// <summary>
    /// These sets are never cleared here, so they build up across saves. HashSet keeps each object
    /// once.
    /// </summary>
    protected HashSet<DynamicObject> m_SavedDynamicObjects = new HashSet<DynamicObject>();
    protected HashSet<StaticObject> m_SavedStaticObjects = new HashSet<StaticObject>();
}
