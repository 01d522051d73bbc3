/*
 * Base class for objects that react to input and physics contact. Input calls ActionDown,
 * ActionStay and ActionUp, collision code calls ColliderEnters and ColliderExits, and save code
 * calls the load, save and state hooks. Here these are empty or minimal, for subclasses to fill.
 * The only shared state is the pressed flag: ActionDown sets it, and ActionUp and ResetState clear
 * it. The lookup helpers treat the nearest ObjectBase up the hierarchy as the owning object, so
 * paths and child searches stay inside that one object.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractableObject : AdvancedMonoBehaviourWithInit
{
    protected bool m_Pressed;

    protected virtual void Awake()
    {

    }

    public virtual void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
    }

    public virtual void ActionUp(Vector3 mousePosition)
    {
        m_Pressed = false;
    }

    public virtual void ActionStay(Vector3 mousePosition)
    {
        
    }

    public bool IsPressed()
    {
        return m_Pressed;
    }

    public virtual void ColliderEnters(PhysicsBody p)
    {

    }

    public virtual void ColliderExits(PhysicsBody p)
    {

    }

    // некоторый экзотический случай , когда взаимодействие наступает на отпускании другого объекта
    public virtual void ColliderInteractsOnActionUp(PhysicsBody p, bool pInitiator)
    {

    }

    // эту функцию необходимо заполнить теми взаимодействиями, которые должны быть получены из наследника InteractableObject

    public virtual void AddInteraction(Component obj, Component target, NoArgumentDelegate d, float zet)
    {
        // Registers target and d as a post-drag alternative with weight zet on the current
        // placement model of obj's behaviour model. With no resolver nothing is added; with no
        // current model it only logs and reports an exception.
        StaticRun<BehaviourModelBase>(obj.transform, 
            (bModel) => 
            {
                PlacementModelBase pm = bModel.GetCurModel();

                if (pm != null)
                {
                    PostDragResolver pd = pm.GetPostDragResolver();

                    if (pd != null)
                    {
                        pd.AddPostDragAlternative(target, zet, d);
                    }
                }
                else
                {
                    Debug.Log("AddInteraction .bModel == null " + name);
                    AnalyticsManager.LogException(new System.Exception("HIDDEN. AddInteraction .bModel == null"), "Name " + name);
                }
            }
        );        
    }

    // после грузцки уровня , все интерактивные объекты должны увидеть своих соседей. Например для этого можно перегрузить эту функцию.
    public virtual void ResetState()
    {
        m_Pressed = false;
    }

    public virtual void ApplyState(StateMicroSaveData data)
    {

    }

    public virtual StateMicroSaveData GetState()
    {
        return null;
    }

    public virtual void PreLoad()
    {

    }

    public virtual void PostLoad()
    {

    }

    public virtual void PreSave()
    {

    }

    public virtual void PostSave()
    {

    }

    protected virtual void OnDestroy()
    {

    }

    public string GetPathToParentObjectIncludingThis(bool addObjectId = false)
    {
        string str = "";

        // Walks upward and prepends each name until it meets the first ObjectBase, which ends the
        // walk and adds either nothing or its id in parentheses. Example: Lid under Top under an
        // object with id 12 gives "Top/Lid", or "(12)/Top/Lid" with ids.
        for (Transform t = transform; t != null; t = t.parent)
        {
            ObjectBase ob = t.GetComponent<ObjectBase>();
            if (ob != null)
            {
                if (addObjectId == false)
                {
                    break;
                }
                else
                {
                    str = "(" + ob.GetId() + ")" + str;
                    break;
                }
            }
            else
            {
                str = "/" + t.name + str;
            }
        }

        // Drops the leading slash that remains when no id was prefixed.
        if (str.StartsWith("/"))
        {
            str = str.Substring(1, str.Length - 1);
        }

        return str;
    }

    public int GetSequenceIndex()
    {
        // Returns the position of this component among the InteractableObject components on the
        // same GameObject, which tells several interactables on one object apart, or int.MinValue
        // if it is not found.
        var comps = GetComponents(typeof(InteractableObject));

        for (int i = 0; i < comps.Length; i++)
        {
            if (comps[i] == this)
            {
                return i;
            }
        }

        return int.MinValue;
    }

    public ObjectBase GetParentObject()
    {
        return StaticGetParentObject(transform);
    }

    public static ObjectBase StaticGetParentObject(Transform t)
    {
        // Checks the transform's own ObjectBase first, then the nearest one above it; the result
        // is null if there is none.
        ObjectBase result = t.GetComponent<ObjectBase>();

        if (result == null)
        {
            result = t.GetComponentInParent<ObjectBase>();
        }

        return result;
    }

    public virtual void AnimationKeyFrame(string key)
    {
    }

    public Transform FindInObjectScope(string n)
    {
        return FindInObjectScope(transform, n);
    }

    public static Transform FindInObjectScope(Transform ttt, string n)
    {
        // A null or empty name returns null at once, which also keeps n[0] below from being read.
        if (string.IsNullOrEmpty(n) == false)
        {
            ObjectBase objb = StaticGetParentObject(ttt);

            List<Transform> ts = new List<Transform>();

            ttt.GetComponentsInChildren<Transform>(ts);

            foreach (Transform t in ts)
            {
                // Comparing first characters is a cheap filter before the full name comparison.
                if (t.name.Length > 0 && t.name[0] == n[0])
                {                
                    if (t.name == n)
                    {
                        // Only a match owned by the same ObjectBase as ttt counts, so same-named
                        // transforms inside nested objects are skipped.
                        if (StaticGetParentObject(t) == objb)
                        {
                            return t;
                        }
                    }
                }
            }
        }

        return null;
    }
}
