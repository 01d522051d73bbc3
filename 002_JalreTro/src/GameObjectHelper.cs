/*
 * Hierarchy and vector helpers used all over the game, most of them callable both as
 * GameObjectHelper.X(obj, ...) and as extension methods (obj.X(...)). GetChildTransforms lists the
 * direct children only, inactive ones included. SafeDestroyObject ignores null, takes the dynamic
 * objects in it out of their registry at once, so a save run later in the same frame does not keep
 * them, and by default takes the object out of its hierarchy at once, so searches no longer see
 * it, while the destruction itself waits for the end of the frame as Destroy does.
 * FindComponentsWithTreeException collects components below a transform but does not go into a
 * child subtree whose root carries the exception component (such as a nested ObjectBase).
 * The Transform Run helpers hand over to AdvancedMonoBehaviour's static Run methods.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectHelper
{
    public static Transform[] GetChildTransforms(this Transform t)
    {
        Transform[] result = new Transform[t.childCount];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = t.GetChild(i);
        }
        return result;
    }

    public static Transform[] GetChildTransforms(this GameObject go)
    {
        return go.transform.GetChildTransforms();
    }

    /// <summary>
    /// Depth first, in child order: the root's own T components first, then each child subtree
    /// unless that child holds a TE component.
    /// </summary>
    public static List<T> FindComponentsWithTreeException<T, TE>(Transform t)
    {
        List<T> result = new List<T>();
        CollectWithTreeException<T, TE>(t, result);
        return result;
    }

    static void CollectWithTreeException<T, TE>(Transform t, List<T> result)
    {
        result.AddRange(t.GetComponents<T>());
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.GetComponent(typeof(TE)) == null)
            {
                CollectWithTreeException<T, TE>(child, result);
            }
        }
    }

    /// <summary>
    /// Breadth first, so the shallowest descendant with the name wins; null if there is none.
    /// </summary>
    public static Transform FindDeepChild(this Transform t, string name)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(t);
        while (queue.Count > 0)
        {
            Transform c = queue.Dequeue();
            for (int i = 0; i < c.childCount; i++)
            {
                Transform child = c.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>
    /// Names from the root down, joined by '/', e.g. "World/Kitchen/Pot".
    /// </summary>
    public static string GetGameObjectPath(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    public static void Identity(this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// Also stretches the rect over its parent's rect, with no margins.
    /// </summary>
    public static void Identity(this RectTransform t)
    {
        ((Transform)t).Identity();
        t.anchorMin = Vector2.zero;
        t.anchorMax = Vector2.one;
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;
    }

    public static void SafeDestroyObject(this GameObject go, bool removeFromHierarchy = true)
    {
        if (go == null)
        {
            return;
        }
        foreach (var d in go.GetComponentsInChildren<DynamicObject>(true))
        {
            d.Disable();
        }
        if (removeFromHierarchy)
        {
            go.SetActive(false);
            go.transform.SetParent(null, false);
        }
        Object.Destroy(go);
    }

    public static void Destroy(Object o)
    {
        if (o != null)
        {
            Object.Destroy(o);
        }
    }

    public static void SetLocalPositionX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPositionZet(Transform t, float z)
    {
        Vector3 p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    /// <summary>
    /// Component-wise product, e.g. (1, 2, 3) and (2, 2, 0.5) give (2, 4, 1.5).
    /// </summary>
    public static Vector3 MulVector(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    /// <summary>
    /// Component-wise quotient; a zero component of b gives an infinite or NaN component.
    /// </summary>
    public static Vector3 DivVector(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public static void Run<T>(this Transform t, ComponentRunnerDelegate<T>.Run f) where T : Component
    {
        AdvancedMonoBehaviour.StaticRun(t, f);
    }

    public static void StaticRun<T>(this Transform t, ComponentRunnerDelegate<T>.Run f) where T : Component
    {
        AdvancedMonoBehaviour.StaticRun(t, f);
    }

    public static void RunChilds<T>(this Transform t, ComponentRunnerDelegate<T>.Run f) where T : Component
    {
        AdvancedMonoBehaviour.StaticRunChilds(t, f);
    }

    public static void StaticRunChilds<T>(this Transform t, ComponentRunnerDelegate<T>.Run f) where T : Component
    {
        AdvancedMonoBehaviour.StaticRunChilds(t, f);
    }
}
