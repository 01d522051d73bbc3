/*
 * Serializable shapes of a save as read and written with JsonUtility: the version, camera and
 * floor, the placement and parent path of each dynamic object, and per-component states whose
 * payload is a nested JSON string of a StateMicroSaveData type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//SaveData
[Serializable]
public class SaveVersionData
{
    /// <summary>
    /// Reads only the version from any save JSON.
    /// </summary>
    public string Version;
}

[Serializable]
public class SaveData
{
    public string Version;

    public float3 CameraPosition;
    public int Floor;

    public List<DynamicObjectSaveData> DynamicObjects;
    public List<ObjectsStatesSaveData> ObjectsStates;


}

//DynamicObjects
[Serializable]
public class DynamicObjectSaveData
{
    public string Id;
    public float3 Position;
    public float3 Rotation;
    public float3 Scale;
    /// <summary>
    /// Empty for root objects, (id)/child for a child of a registered object, and otherwise a path
    /// for GameObject.Find.
    /// </summary>
    public string Path;
}

//ObjectStates
[Serializable]
public class ObjectsStatesSaveData
{
    public string Id;
    public List<StateSaveData> States;
}

[Serializable]
public class StateSaveData
{
    //System.Type.GetType
    
    public string Path;
    /// <summary>
    /// Position among the InteractableObject components on the target transform.
    /// </summary>
    public int ComponentIndex;
    /// <summary>
    /// Type name resolved with Type.GetType; Json is the JsonUtility text of that type.
    /// </summary>
    public string Type;
    public string Json;
}

//MicroTypesBuffer
[Serializable] //ne abstract
public class StateMicroSaveData
{
}

public class FloatMicroSaveData: StateMicroSaveData
{
    public float ValueF;
}

public class BoolMicroSaveData: StateMicroSaveData
{
    public bool ValueB;
}

public class DoubleIntMicroSaveData : StateMicroSaveData
{
    public int Value1;
    public int Value2;
}

public class IntMicroSaveData : StateMicroSaveData
{
    public int ValueI;
}

public class StringMicroSaveData: StateMicroSaveData
{
    public string ValueS;
}

public class Vector3MicroSaveData : StateMicroSaveData
{
    public Vector3 ValueV;

    public Vector3MicroSaveData(Vector3 v)
    {
        ValueV = v;
    }
}
