/*
 * Rebuilds a saved world from JSON in a fixed order. The shared pool is tidied first, then every
 * live dynamic object is pooled or destroyed and static objects are reset. After that, dynamic
 * objects are rebuilt and parented, and per-component states and camera settings are applied last.
 * Dynamic objects come from a static pool keyed by truncated id before any prefab is instantiated.
 * Parent paths are resolved through a per-instance cache, and objects whose parent is not built
 * yet are retried in later passes. Problems reported through ThrowException are only logged, so a
 * load keeps going past missing objects or bad states.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

//LoadModules
public class LoadModuleBase: SaveManagerModuleBase
{
    /// <summary>
    /// Maps a parent path string to the Transform it resolved to. Only successful lookups are
    /// stored, so a missing parent is searched for again on the next attempt. The cache lives as
    /// long as the module instance.
    /// </summary>
    protected Dictionary<string, Transform> m_PathCache = new Dictionary<string, Transform>();

    /// <summary>
    /// The base version reports Error; subclasses that know where their JSON lives override it and
    /// pass the text to Load(string).
    /// </summary>
    public virtual LoadResult Load()
    {
        return LoadResult.Error;
    }
    
    /// <summary>
    /// Parsing and building are kept in separate try blocks so either failure becomes
    /// LoadResult.Error instead of an exception. JsonLoaded means the JSON parsed and the whole
    /// Load(SaveData) sequence finished.
    /// </summary>
    public LoadResult Load(string json)
    {
        SaveData d = null;
        try
        {
            d = JsonUtility.FromJson<SaveData>(json);
        }
        catch(Exception e)
        {
            return LoadResult.Error;
        }

        try
        {
            Load(d);
        }
        catch (Exception e)
        {
            return LoadResult.Error;
        }

        return LoadResult.JsonLoaded;
    }

    /// <summary>
    /// Static, so every module instance, including the throwaway ones the routines create, sees the
    /// same pool. Each key is a truncated id mapping to a list of disabled objects, and a key is
    /// removed when its list empties.
    /// </summary>
    protected static Dictionary<string, List<DynamicObject>> m_Pooled = new Dictionary<string, List<DynamicObject>>();

    protected virtual void Load(SaveData data)
    {
        AccuairePool();
        MoveObjectsToPool();
        ResetStaticObjects();
        LoadDynamicObjects(data);
        LoadGameplayParams(data);
    }

    /// <summary>
    /// Every object must be built before states are applied, because state lookup finds objects by
    /// the ids SetupObject assigns.
    /// </summary>
    public void LoadDynamicObjects(SaveData data)
    {
        LoadDynamicObjectsWithoutStates(data);
        LoadObjectsStates(data);
    }


    protected virtual void LoadGameplayParams(SaveData data)
    {
        CameraControll.Instance.SwitchFloor(data.Floor, int.MaxValue, true);
        CameraControll.Instance.SetLocalPosition((Vector3)data.CameraPosition);
    }

    /////////////////////////
    //DYNAMICOBJECTS
    /////////////////////////

    protected virtual void LoadDynamicObjectsWithoutStates(SaveData data)
    {
        // Top-level objects are built first so that objects parented to them can find them by id
        // in the second pass. Each pass removes what it handled from data.DynamicObjects, so the
        // caller's list is consumed by this call.
        LoadFirstPass_NotParentedDynamicObjects(data);
        LoadSecondPass_ParentedDynamicObjects(data);

        // Anything still in the list here was never built; this is only logged.
        if (data.DynamicObjects.Count > 0)
        {
            ThrowException("Load. Dynamic objects left unhandeled " + data.DynamicObjects.Count);
        }
    }

    //one pass for not parented objects and nother for parented
    protected void LoadFirstPass_NotParentedDynamicObjects(SaveData data)
    {
        // A path starting with ( names a parent dynamic object, so such entries wait for the
        // second pass; all others are built now whatever LoadDynamicObject returns.
        for (int i = 0; i < data.DynamicObjects.Count; i++)
        {
            DynamicObjectSaveData it = data.DynamicObjects[i];
            if (!it.Path.StartsWith("("))
            {
                LoadDynamicObject(it);
                // Steps back so the entry moved into slot i is visited too.
                data.DynamicObjects.RemoveAt(i--);
            }
        }
    }


    //couple objects can be parents of each other so we do as many passes as is nessesary
    protected void LoadSecondPass_ParentedDynamicObjects(SaveData data)
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited. An entry stays
        // only while its parent cannot be found yet, and every other outcome, Error included,
        // removes it. The loop ends when the list empties or a pass builds nothing. Example: with
        // A under B and B under C, in order A, B, C one backward sweep builds C, B, A; in order C,
        // B, A it takes three passes.
        bool addedObject = false;
        while (data.DynamicObjects.Count > 0)
        {
            addedObject = false;
            for (int i = data.DynamicObjects.Count - 1; i >= 0; i--)
            {
                DynamicObjectSaveData it = data.DynamicObjects[i];
                if (LoadDynamicObject(it) != DynamicObjectBuildResult.ObjectNotFoundIsScene)
                {
                    addedObject = true;
                    data.DynamicObjects.RemoveAt(i);
                }
            }

            if (!addedObject)
            {
                break;
            }
        }

        if (data.DynamicObjects.Count > 0)
        {
            ThrowException("Not all dynamic objects loaded " + data.DynamicObjects.Count);
        }
    }

    //finds parent by the path
    public Transform FindParent(string p, out DynamicObjectBuildResult result)
    {
        // An empty path gives a null parent, so the object goes to the scene root. For
        // (Table_3)/Top/Slot, ind is 8, the id is the text between the brackets, and the child
        // path starts at 10 with length 18 - 8 - 2 = 8, giving Top/Slot. For (Table_3) alone the
        // length is -1, so the object itself is the parent. Any other text goes to
        // GameObject.Find, and when nothing matches the result is still Ok with a null parent.
        Transform parent = null;

        string key = p;
        if (m_PathCache.ContainsKey(key))
        {
            parent = m_PathCache[key];
        }
        else
        {
            if (p != string.Empty)
            {
                if (p.StartsWith("("))
                {
                    string parentDoId;
                    string pathInParent;
                    try
                    {
                        // Without a ), IndexOf returns -1 and Substring(1, -2) throws, which is
                        // reported as Error.
                        int ind = p.IndexOf(")");
                        parentDoId = p.Substring(1, ind - 1);
                        // Skips the one separator character right after ).
                        int pathInParentStart = ind + 2;
                        int pathInParetStLength = p.Length - ind - 2;
                        if (pathInParetStLength > 0)
                        {
                            pathInParent = p.Substring(pathInParentStart, pathInParetStLength);
                        }
                        else
                        {
                            pathInParent = string.Empty;
                        }
                    }
                    catch (Exception e)
                    {
                        result = DynamicObjectBuildResult.Error;
                        return parent;
                    }

                    ObjectBase parentObject = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(parentDoId);
                    if (parentObject != null)
                    {
                        Transform parentT = parentObject.transform;
                        if (pathInParent.Length > 0)
                        {
                            parentT = parentT.Find(pathInParent);
                        }

                        // A missing parent object or child yields ObjectNotFoundIsScene, which
                        // makes the second pass retry the entry instead of dropping it.
                        if (parentT == null)
                        {
                            result = DynamicObjectBuildResult.ObjectNotFoundIsScene;
                            return parent;
                        }
                        else
                        {
                            parent = parentT;
                        }
                    }
                    else
                    {
                        result = DynamicObjectBuildResult.ObjectNotFoundIsScene;
                        return parent;
                    }
                }
                else
                {
                    GameObject o = GameObject.Find(p);
                    if (o != null)
                    {
                        parent = o.transform;
                    }
                }
            }

            if (parent != null)
            {
                m_PathCache[key] = parent;
            }
        }

        result = DynamicObjectBuildResult.Ok;
        return parent;
    }

    /// <summary>
    /// When the parent is not ready, the FindParent result is returned unchanged, and only Error is
    /// logged. Otherwise a pooled or new object is set up; a missing source is logged and returned
    /// as Error.
    /// </summary>
    protected virtual DynamicObjectBuildResult LoadDynamicObject(DynamicObjectSaveData e)
    {
        DynamicObjectBuildResult result;
        Transform parent = FindParent(e.Path, out result);
        if (result != DynamicObjectBuildResult.Ok)
        {
            if (result == DynamicObjectBuildResult.Error)
            {
                ThrowException("Load. Parent not found " + e.Id + " " + e.Path);
            }
            return result;
        }

        GameObject newDO = GetObjectSource(e);
        if (newDO != null)
        {
            SetupObject(e, newDO, parent);
            return DynamicObjectBuildResult.Ok;
        }
        else
        {
            ThrowException("Load. Object not created on load '" + e.Id);
        }

        return DynamicObjectBuildResult.Error;
    }

    protected virtual void SetupObject(DynamicObjectSaveData e, GameObject obj, Transform parent)
    {
        // The object is activated before Start runs on its AdvancedMonoBehaviourWithInit children.
        // It is then placed with local values, so the saved position, rotation and scale are
        // relative to the parent found from the path.
        obj.SetActive(true);
        AdvancedMonoBehaviour.StaticRunChilds<AdvancedMonoBehaviourWithInit>(obj.transform, delegate(AdvancedMonoBehaviourWithInit i) { i.Start(); });
        obj.transform.parent = parent;
        obj.transform.localPosition = (Vector3)e.Position;
        obj.transform.localEulerAngles = (Vector3)e.Rotation;
        obj.transform.localScale = (Vector3)e.Scale;

        DynamicObject DOcomp = obj.GetComponent<DynamicObject>();
        if (DOcomp != null)
        {
            // SetId gives the object its full saved id, replacing the truncated id it carried
            // while pooled. Physics bodies are then cleaned and refreshed at the new place.
            DOcomp.Enable();
            DOcomp.SetId(e.Id);

            DOcomp.RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.CleanOnReset();b.Refresh();});
        }
        else
        {
            // A source without a DynamicObject component is destroyed and the problem is logged.
            GameObjectHelper.SafeDestroyObject(obj, false);
            ThrowException("Load. Source dont contains dynamic object component " + e.Id);
            obj = null;
        }
    } 

    /// <summary>
    /// Looks up the pool by the truncated id, the same key MoveObjectsToPool files objects under,
    /// and takes the last object added. The key is dropped when its list empties. Without a pooled
    /// object, the prefab registered under that key is instantiated; null means neither exists.
    /// </summary>
    protected virtual GameObject GetObjectSource(DynamicObjectSaveData e)
    {
        GameObject soruce = null;

        string key = RegistratorNamesAndIds.TruncateId(e.Id);

        //firstly looking for in pool
        if (m_Pooled.ContainsKey(key))
        {
            List<DynamicObject> list = m_Pooled[key];
            if (list.Count > 0)
            {
                soruce = list[list.Count - 1].gameObject;
                list.RemoveAt(list.Count - 1);
                if (list.Count == 0)
                {
                    m_Pooled.Remove(key);
                }
                return soruce;
            }
        }

        //secondary we creating from prefab
        GameObject prefab = PrefabsManager.Instance.GetPrefab(key);
        if (prefab != null)
        {
            soruce = GameObject.Instantiate(prefab);
        }

        return soruce;
    } 

    ///////////////
    //objects states
    ///////////////


    //////////////////
    //object states
    /////////////////

    protected void LoadObjectsStates(SaveData data)
    {
        // Runs after every dynamic object is built, so ids from this load resolve. Entries with
        // null or empty state lists are skipped, and an id with no registered object is only
        // logged.
        for (int i = data.ObjectsStates.Count - 1; i >= 0; i--)
        {
            ObjectsStatesSaveData e = data.ObjectsStates[i];
            if (e.States != null)
            {
                if (e.States.Count > 0)
                {
                    ObjectBase obj = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(e.Id);
                    if (obj == null)
                    {
                        ThrowException("Load. States. Object not found id = " + e.Id);
                    }
                    else
                    {
                        LoadSingleObjectStates(obj.transform, e.States);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each state targets the object itself when Path is empty, or otherwise the child found by
    /// that path below it.
    /// </summary>
    protected virtual void LoadSingleObjectStates(Transform objectTransform, List<StateSaveData> states)
    {
        foreach (StateSaveData e in states)
        {
            Transform t = objectTransform;
            if (e.Path != string.Empty)
            {
                t = objectTransform.Find(e.Path);
            }

            if (t == null)
            {
                ThrowException("Load. State loading object child not found " + objectTransform.name + " | " + e.Path);
                continue;
            }

            ////microDataPopulation

            object marker = null;
            try
            {
                // Type holds a type name for Type.GetType, and JsonUtility.FromJson is handed the
                // resolved Type. A name that does not resolve, or JSON that fails to parse, leaves
                // marker null.
                Type type = Type.GetType(e.Type);
                if (type == null)
                {
                    ThrowException("Load. State micro type unknown " + e.Type);
                }
                else
                {
                    marker = JsonUtility.FromJson(e.Json, type); //ne zabuqj peredatj sam type a ne ego imja)))
                }
            }
            catch (Exception ex)
            {
                ThrowException("Load. State micro populate from json " + e.Type + " " + e.Json);
            }

            // Only results derived from StateMicroSaveData are applied; anything else skips this
            // state.
            if (marker == null || !(marker is StateMicroSaveData))
            {
                ThrowException("Load. State micro populate result " + e.Type + " " + e.Json);
                continue;
            }
            //////ObtainingComponent
            InteractableObject component = null;
            // ComponentIndex is a position among the InteractableObject components on that
            // transform in GetComponents order. For example, 1 with two such components selects
            // the second; an index outside 0 to Length - 1 leaves component null and is logged.
            int ind = e.ComponentIndex;
            Component [] arr = t.GetComponents(typeof(InteractableObject));
            if (arr.Length > ind && ind >= 0)
            {
                component = (InteractableObject) arr[ind];
            }

            if (component != null)
            {
                component.ApplyState((StateMicroSaveData)marker);
            }
            else 
            {
                ThrowException("Load. State micro not identified " + objectTransform.name + " " + e.Path + " " + e.Type + " " + ind);
            }
        }
    }

    /////////////////
    //old objects preparation
    /////////////////

    public void ResetStaticObjects()
    {
        // Returns every InteractableObject under registered static objects to its reset state, so
        // saved states are applied to a fresh start. Nothing happens when no RegisterManager
        // exists.
        if (RegisterManager.Instance != null)
        {
            foreach (StaticObject o in RegisterManager.Instance.GetComponent<StaticObjectsRegistrator>().GetObjects().Values)
            {
                o.RunChilds<InteractableObject>(delegate(InteractableObject c) { c.ResetState(); });
            }
        }
    }

    /// <summary>
    /// Works on an array copy of the registered dynamic objects, so slots can be nulled while
    /// looping. With pooling on, each object is parked under the pool root, disabled, given its
    /// truncated id and appended to the pool under that id. Objects marked NoPoolObject are
    /// destroyed instead, and their slot is set to null.
    /// </summary>
    public void MoveObjectsToPool()
    {
        if (RegisterManager.Instance != null)
        {
            DynamicObject[] dor = RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjectsArrayCopy();
            if (App.Instance.DynamicObjectsPool)
            {
                for (int i = 0; i < dor.Length; i++)
                {
                    DynamicObject o = dor[i];
                    if (o != null)
                    {

                        if (o.GetComponent<NoPoolObject>() == null)
                        {
                            o.transform.parent = GlobalDestinationManager.Instance.m_ObjectPool.transform;
                            o.transform.localPosition = Vector3.zero;

                            string key = RegistratorNamesAndIds.TruncateId(o.GetId());

                            o.Disable();
                            o.SetId(key);

                            if (!m_Pooled.ContainsKey(key))
                            {
                                m_Pooled[key] = new List<DynamicObject>();
                            }
                            m_Pooled[key].Add(o);
                        }
                        else
                        {
                            o.transform.parent = null;
                            o.Disable();
                            GameObject.DestroyImmediate(o.gameObject);
                            dor[i] = null;
                        }
                    }
                }

                //nessesary for temp static destroyed objects awareness on load
                foreach (DynamicObject o in dor)
                {
                    // Only pooled objects remain, since destroyed ones were nulled above. Their
                    // states are reset and their physics and selection bodies switched off while
                    // they sit in the pool.
                    if (o != null)
                    {
                        o.RunChilds<InteractableObject>(delegate(InteractableObject c) { c.ResetState(); });
                        o.RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.CompleteDisable(); });
                        o.RunChilds<PhysicsSelectionBody>(delegate(PhysicsSelectionBody b) { b.SetOwnEnable(false); });
                    }
                }
            }
            else
            {
                // All objects are detached first so that destroying one cannot also destroy a
                // nested dynamic object still waiting in the array.
                foreach (DynamicObject o in dor)
                {
                    o.transform.parent = null;
                }
                foreach (DynamicObject o in dor)
                {
                    o.Disable();
                    GameObject.DestroyImmediate(o.gameObject);
                }
            }
        }

        //physics
        if (PhysicsBroadphase.Instance != null)
        {
            //destroyObjectPhysics
            HashSet<PhysicsBody> destroyed = new HashSet<PhysicsBody>();
            // Bodies whose root belongs to a dynamic object are gathered first and disabled in a
            // separate loop, so the broadphase collection is not being read while bodies are
            // disabled. The HashSet also ensures each body is disabled once.
            foreach (PhysicsBody b in PhysicsBroadphase.Instance.GetAllRegisteredBodies())
            {
                if (b != null)
                {
                    if (b.GetRoot() != null)
                    {
                        ObjectBase o = InteractableObject.StaticGetParentObject(b.GetRoot().transform);
                        if (o is DynamicObject)
                        {
                            destroyed.Add(b);
                        }
                    }
                }
            }

            foreach (PhysicsBody o in destroyed)
            {
                o.CompleteDisable();
            }
        }
    }

    /// <summary>
    /// Entries whose objects were destroyed compare equal to null under Unity and are dropped, and
    /// the survivors get their truncated id set again. Keys left empty are removed after the loop,
    /// because the dictionary cannot change while its keys are enumerated.
    /// </summary>
    protected void AccuairePool()
    {
        List<string> emptyKeys = new List<string>();
        foreach(string key in m_Pooled.Keys)
        {
            List<DynamicObject> list = m_Pooled[key];
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == null)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    DynamicObject d = list[i].GetComponent<DynamicObject>();
                    string newKey = RegistratorNamesAndIds.TruncateId(d.GetId());
                    d.SetId(newKey);
                }
            }

            if (list.Count == 0)
            {
                emptyKeys.Add(key);
            }
        }

        foreach (string key in emptyKeys)
        {
            m_Pooled.Remove(key);
        }
    }

    /// <summary>
    /// Destroys every child of the pool root, not only the objects listed in m_Pooled, and then
    /// empties the shared dictionary.
    /// </summary>
    public void ClearPool()
    {
        foreach(Transform t in GameObjectHelper.GetChildTransforms(GlobalDestinationManager.Instance.m_ObjectPool))
        {
            GameObject.DestroyImmediate(t.gameObject);
        }
        m_Pooled.Clear();
    }

    /// <summary>
    /// Only logs the message; nothing is thrown, so callers carry on after it.
    /// </summary>
    public static void ThrowException(string s)
    {
        Debug.Log(s);
    }
}
