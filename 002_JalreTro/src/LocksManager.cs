/*
 * List of the LockBase instances in the scene. Each addition, and this manager's Start, calls
 * GlobalLocksManager.Refresh so locks show the current unlock state right away.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocksManager : AdvancedMonoBehaviour
{
    public static LocksManager Instance;

    [SerializeField]
    protected LockTime m_Time;
	
    protected List<LockBase> m_AllLockTypes = new List<LockBase>();

    public LocksManager()
    {
        InstanceStart(ref Instance);
    }

    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public void AddLockType(LockBase l)
    {
        // A duplicate is not added again, but Refresh still runs.
        if(!m_AllLockTypes.Contains(l))
        {
            m_AllLockTypes.Add(l);
        }
        
        GlobalLocksManager.Instance.Refresh();
    }

    /// <summary>
    /// Needs GlobalLocksManager.Instance to exist by this point, as AddLockType also does.
    /// </summary>
    public override void Start()
    {
        GlobalLocksManager.Instance.Refresh();
    }

    public List<LockBase> GetLockTypes()
    {
        return m_AllLockTypes;
    }
}
