/*
 * Throttles the frame rate. With App's FrameControl on, the target is 30 fps unless at least one
 * named requester is registered, in which case it is 300. With FrameControl off, the target is
 * always 300. Requesters are kept in a set of strings, so registering one name twice counts once.
 * Register and Unregister change nothing while FrameControl is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrameManager:AdvancedMonoBehaviour
{
    public static FrameManager Instance;
    protected HashSet<string> m_Objects = new HashSet<string>();
    protected void Awake()
    {
        InstanceStart(ref Instance);
    }
    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
    public override void Start()
    {
        Refresh();
    }
    public void Register(string o)
    {
        if (App.Instance.FrameControl)
        {
            if (m_Objects.Add(o))
            {
                Refresh();
            }
        }
    }
    public void Unregister(string o)
    {
        if (App.Instance.FrameControl)
        {
            if (m_Objects.Remove(o))
            {
                Refresh();
            }
        }
    }
    public void Clear()
    {
        m_Objects.Clear();
        Refresh();
    }
    public void Refresh()
    {
        Application.targetFrameRate = (!App.Instance.FrameControl || m_Objects.Count>0) ? 300 : 30;
    }
}
