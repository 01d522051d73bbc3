/*
 * Creates item instances from a list of prefabs in round-robin order. Each item is either placed
 * at the pointer or handed straight to the input system as if held. StaticCreateObject is the
 * shared factory: it instantiates the prefab, gives its ObjectBase a fresh id from the source
 * name, starts its physics bodies and interactables at once, and applies a uniform scale. The
 * round-robin index is the only saved state, and it is saved only when the list has more than one
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public sealed class ObjectInstanceCreatorMicroSaveData : StateMicroSaveData
{
    /// <summary>
    /// Index of the next prefab to create.
    /// </summary>
    public int Index;
}

public class ObjectInstanceCreator : InteractableObject
{
    [SerializeField]
    protected List<GameObject> m_PossibleObjectsToCreate = new List<GameObject>();

    protected int m_Index;

    [SerializeField]
    protected float m_InitialScale = 0.05f;

    protected static int m_GlobalId;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);        
        CreateObjectInstance(mousePosition, index);
    }

    protected virtual GameObject CreateObjectInstance(Vector3 mousePosition, int fingerIndex)
    {
        GameObject obj = CreateObject();

        // A negative finger index places the item at the given position and switches it to its
        // PostDrag placement model. Any other index hands it to InputProcess as pressed by that
        // finger.
        if (fingerIndex < 0)
        {
            obj.transform.position = mousePosition;

            StaticRun<BehaviourModelBase>(obj.transform, 
                (bm) => 
                {
                    bm.CreatePlacementModel("PostDrag");
                }
            );
        }
        else
        {
            InputProcess.Instance.ForceObjectDown(obj, mousePosition, fingerIndex);
        }

        return obj;
    }

    public virtual GameObject CreateObject()
    {
        GameObject result = CreateObject(m_Index);

        // Example: with 3 prefabs, index 2 creates the third prefab and wraps to 0.
        m_Index = (m_Index + 1) % m_PossibleObjectsToCreate.Count;
        
        return result;
    }

    public void SetPossibleObjects(List<GameObject> list)
    {
        m_PossibleObjectsToCreate = list;
    }

    protected virtual GameObject CreateObject(int index)
    {
        return CreateObject(m_PossibleObjectsToCreate[index]);
    }

    protected virtual GameObject CreateObject(GameObject source)
    {
        return StaticCreateObject(source, gameObject.transform.position, gameObject.transform.rotation, m_InitialScale);
    }

    /// <summary>
    /// At the origin, unrotated and at scale 1, for objects that are snapped or placed right after.
    /// </summary>
    public static GameObject StaticCreateObject(GameObject source)
    {
        return StaticCreateObject(source, Vector3.zero, Quaternion.identity, 1);
    }

    public static GameObject StaticCreateObject(GameObject source, Vector3 position, Quaternion rotation, float scale)
    {
        GameObject result = GameObject.Instantiate(source, position, rotation);

        ObjectBase ob = result.GetComponent<ObjectBase>();
        if (ob != null)
        {
            ob.SetId(RegistratorNamesAndIds.GenerateId(source.name));
        }

        StaticRunChilds<UniversalPhysicsBody>(result.transform, 
            (u) =>
            {
                // Start is called here directly, so bodies and interactables are set up before
                // this method returns.
                u.Start();
            }
        );

        StaticRunChilds<InteractableObject>(result.transform, 
            (i) =>
            {
                i.Start();
            }
        );

        // The scale is applied to the root only.
        result.transform.localScale = new Vector3(scale, scale, scale);

        return result;
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Index = 0;
    }

    public override StateMicroSaveData GetState()
    {
        // A one-prefab list always wraps back to index 0, so nothing is saved and null is
        // returned.
        if (m_PossibleObjectsToCreate.Count > 1)
        {
            return new ObjectInstanceCreatorMicroSaveData() {Index = m_Index};
        }
        
        return null;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        // Data of any other type is ignored and the current index is kept.
        if (data is ObjectInstanceCreatorMicroSaveData)
        {
            ObjectInstanceCreatorMicroSaveData data_ = (ObjectInstanceCreatorMicroSaveData)data;
            m_Index = data_.Index;
        }
    }

    public int GetIndex()
    {
        return m_Index;
    }

    public void SetIndex(int index)
    {
        // Wraps the index into range; friend exchange creators use this to advance this creator.
        m_Index = index % m_PossibleObjectsToCreate.Count;
    }
}
