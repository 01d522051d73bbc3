/*
 * Tracks coroutines by string key so that starting one under a key stops its predecessor. Tracked
 * routines are started again when the object is re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CoroutineMonoBehaviour : AdvancedMonoBehaviour
{
    private Dictionary<string, IEnumerator> m_Coroutines = new Dictionary<string, IEnumerator>();
    public void StartCoroutine(string key, IEnumerator routine)
    {
        StopCoroutine(key);

        // While the object is inactive, the routine is only recorded, and OnEnable starts it
        // later.
        if (gameObject.activeInHierarchy)
        {
            base.StartCoroutine(routine);
        }
        m_Coroutines[key] = routine;
    }

    public void StopAllCoroutines()
    {
        base.StopAllCoroutines();
        m_Coroutines.Clear();
    }

    public void StopCoroutine(string key)
    {
        if (m_Coroutines.ContainsKey(key))
        {
            base.StopCoroutine(m_Coroutines[key]);
            m_Coroutines.Remove(key);
        }
    }

    protected virtual void OnEnable()
    {
        // The values are copied first because starting a routine runs it to its first yield, which
        // may change the dictionary. The check skips any routine removed in the meantime.
        var coroutinesCopy = new List<IEnumerator>();

        foreach (var x in m_Coroutines.Values)
        {
            coroutinesCopy.Add(x);
        }

        foreach (var x in coroutinesCopy)
        {
            if (m_Coroutines.ContainsValue(x))
            {
                base.StartCoroutine(x);
            }
        }

    }
}
