/*
 * Shared base for atoms and constraints, plus the records VerletSystem saves. Each record locates
 * its object by Path, relative to the nearest VerletSystem ancestor, and by SequenceIndex among
 * the VerletObject components on that object. It then carries the string state the object
 * returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VerletSaveEntity
{
    public int SequenceIndex;
    public string Path;
    public string State;
}
[Serializable]
public class VerletSaveData
{
    public List<VerletSaveEntity> Data;
}
public class VerletObject : AdvancedMonoBehaviour
{
    public virtual string Save()
    {
        return string.Empty;
    }
    public virtual void Load(string e)
    {

    }
    public void BaseSave(VerletSaveEntity d, string state)
    {
        d.SequenceIndex = GetSequenceIndex();
        d.Path = GetPath();
        d.State = state;
    }
    public string GetPath()
    {
        string path = "";
        for (Transform t = transform; t != null; t = t.parent)
        {
            // Stops below the first transform carrying a VerletSystem, so a child at System/Rope/3
            // gets "Rope/3", which can be used with transform.Find on the system.
            if (t.GetComponent<VerletSystem>() != null)
            {
                break;
            }
            path = "/" + t.name + path;
        }
        if (path.StartsWith("/"))
        {
            path = path.Substring(1, path.Length - 1);
        }
        return path;
    }
    public int GetSequenceIndex()
    {
        var comps = GetComponents(typeof(VerletObject));
        for (int i = 0; i < comps.Length; ++i)
        {
            if (comps[i] == this) return i;
        }
        // Returned when this component is not found; Load rejects negative indices.
        return int.MinValue;
    }
}
