/*
 * Turns scene objects into SaveData. A dynamic object records its id, local transform and save
 * path, and any object records the state of its interactable children. The two builders append to
 * the lists already in the SaveData and create them when null, so one SaveData can collect both
 * kinds in turn. Save and BuilSaveJson are empty hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveModuleBase : SaveManagerModuleBase
{
    public virtual void Save()
    {}

    public virtual string BuilSaveJson()
    {
        return string.Empty;
    }

    /// <summary>
    /// objects must be non-null, because enumerating a null array throws.
    /// </summary>
    protected void BuildSaveDataForDynamic(DynamicObject[] objects, SaveData data)
    {
        if (data.DynamicObjects == null)
        {
            data.DynamicObjects = new List<DynamicObjectSaveData>();
        }

        // Only objects whose record was accepted go here, so states are saved only for dynamic
        // objects that were themselves saved.
        List<DynamicObject> savedObject = new List<DynamicObject>();

        foreach (var o in objects)
        {
            DynamicObjectSaveData sd = SaveDynamicObject(o);

            if (sd != null)
            {
                data.DynamicObjects.Add(sd);
                savedObject.Add(o);
            }
        }

        if (data.ObjectsStates == null)
        {
            data.ObjectsStates = new List<ObjectsStatesSaveData>();
        }

        // Second pass over the accepted objects. Their states go into the shared ObjectsStates
        // list, which BuildSaveDataForStatics also appends to.
        foreach (DynamicObject o in savedObject)
        {
            ObjectsStatesSaveData sd = SaveObjectStates(o);

            if (sd != null)
            {
                data.ObjectsStates.Add(sd);
            }
        }
    }
    
    protected virtual DynamicObjectSaveData SaveDynamicObject(DynamicObject o)
    {
        // Position, rotation and scale are local to the parent, and rotation is stored as Euler
        // angles.
        return new DynamicObjectSaveData{
            Id = o.GetId(),
            Position = o.transform.localPosition,
            Rotation = o.transform.localRotation.eulerAngles,
            Scale = o.transform.localScale,
            Path = o.GetSavePath(),
        };
    }

    protected virtual ObjectsStatesSaveData SaveStaticObject(StaticObject o)
    {
        return SaveObjectStates(o);
    }

    /// <summary>
    /// Returns null when no child interactable has a state, so callers skip objects with nothing to
    /// save.
    /// </summary>
    protected virtual ObjectsStatesSaveData SaveObjectStates(ObjectBase o)
    {
        List<StateSaveData> statesData = BuildStatesSaveData(o.transform);

        if (statesData.Count > 0)
        {
            return new ObjectsStatesSaveData{
                Id = o.GetId(),
                States = statesData,
            };
        }

        return null;
    }

    protected void BuildSaveDataForStatics(StaticObject[] objects, SaveData data)
    {
        if (data.ObjectsStates == null)
        {
            data.ObjectsStates = new List<ObjectsStatesSaveData>();
        }

        foreach (StaticObject o in objects)
        {
            ObjectsStatesSaveData sd = SaveStaticObject(o);

            if (sd != null)
            {
                data.ObjectsStates.Add(sd);
            }
        }
    }

    protected List<StateSaveData> BuildStatesSaveData(Transform t)
    {
        List<StateSaveData> statesData = new List<StateSaveData>();

        var states = GameObjectHelper.FindComponentsWithTreeException<InteractableObject, ObjectBase>(t);
        foreach (InteractableObject o in states)
        {
            // Components whose GetState returns null are skipped.
            StateMicroSaveData state = o.GetState();

            if (state != null)
            {
                StateSaveData sd = new StateSaveData();
                // Each record holds the path from the owning object, the component's sequence
                // index, the state's full type name and its JsonUtility JSON.
                sd.Path = o.GetPathToParentObjectIncludingThis(false);
                sd.ComponentIndex = o.GetSequenceIndex();
                sd.Type = state.GetType().ToString();
                sd.Json = JsonUtility.ToJson(state);
                statesData.Add(sd);
            }
        }

        return statesData;
    }
}
