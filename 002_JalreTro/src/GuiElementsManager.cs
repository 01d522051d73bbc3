/*
 * Tracks, for each interface key, the set of owners currently hiding it. A key is visible while
 * its set is empty or missing. Every change reruns Refresh on all active GuiElementBase objects so
 * the docks pick up the new state.
 */
using UnityEngine;
using System.Collections.Generic;


public class GuiElementsManager : AdvancedMonoBehaviour
{
    public static GuiElementsManager Instance;

    protected Dictionary<string, HashSet<string>> m_Permissions = new Dictionary<string, HashSet<string>>();

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    public void SetElementStatus(string key, string owner, bool permit)
    {
        // When permit is true, the owner is added, which hides the key. If owners a and b are both
        // added, the key shows again only after both are removed. Adding the same owner twice
        // still needs only one removal.
        if (permit == true)
        {
            if (!m_Permissions.ContainsKey(key))
                m_Permissions[key] = new HashSet<string>();    
            m_Permissions[key].Add(owner);
        }
        else if (m_Permissions.ContainsKey(key))
        {
            m_Permissions[key].Remove(owner);
        }

        Refresh();
    }

    public bool GetVisualState(string key)
    {
        return !m_Permissions.ContainsKey(key) || m_Permissions[key].Count == 0;
    }

    public void Refresh()
    {
        GuiElementBase[] elems = FindObjectsOfType<GuiElementBase>();

        foreach (var elem in elems)
        {
            elem.Refresh();
        }
    }
}
