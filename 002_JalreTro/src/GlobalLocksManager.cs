/*
 * Tracks which content keys are unlocked, either for good or until an epoch time. Both kinds are
 * stored as JSON in PlayerPrefs under "LocksJson". Queries call Load first, which reads the saved
 * data once and replays it through Unlock, dropping timed entries outside the allowed window. Each
 * unlock saves and then calls Refresh, which updates the map, every registered LockBase and the
 * camera floorer. FixedUpdate reports the seconds left to each lock type and removes timed keys
 * when they run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// JsonUtility shape. m_TempLocks and m_TempLocksTime are parallel arrays: index i pairs a key with
/// its absolute expiry in epoch seconds.
/// </summary>
public class LocksSaveData
{
    public string[] m_TempLocks;
    public int[] m_TempLocksTime;
    
    public string[] PersistentLocks;
}

public class GlobalLocksManager : AdvancedMonoBehaviour
{
    public static GlobalLocksManager Instance;

    protected bool m_Busy = false;
    protected bool m_Loaded = false;
    protected Dictionary<string, int> m_TempLocks = new Dictionary<string, int>();
    /// <summary>
    /// Holds expired keys during FixedUpdate, because m_TempLocks cannot be changed while its Keys
    /// are being enumerated.
    /// </summary>
    protected HashSet<string> m_Removation = new HashSet<string>();
    protected HashSet<string> m_PersistentLocks = new HashSet<string>();

    /// <summary>
    /// The singleton is registered in the constructor, so Instance is set before Awake runs.
    /// </summary>
    public GlobalLocksManager()
    {
        InstanceStart(ref Instance);
    }

    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public void Awake()
    {
        Load();
    }

    /// <summary>
    /// Load runs first so a save never overwrites stored locks that have not been read yet. Keys
    /// and Values of one dictionary enumerate in the same order, which keeps the two arrays
    /// aligned.
    /// </summary>
    public void Save()
    {
        Load();
        LocksSaveData save = new LocksSaveData();
        
        save.PersistentLocks = m_PersistentLocks.ToArray();
        save.m_TempLocks = m_TempLocks.Keys.ToArray();
        save.m_TempLocksTime = m_TempLocks.Values.ToArray();

        string json = JsonUtility.ToJson(save);
        PlayerPrefs.SetString("LocksJson", json);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        if(m_Loaded)
        {
            return;
        }

        // Set before reading, so the Unlock calls below, which call Load, return at once instead
        // of recursing.
        m_Loaded = true;

        // Any exception while reading is swallowed, which keeps whatever was restored before it.
        try
        {
            string json = PlayerPrefs.GetString("LocksJson", string.Empty);
            LocksSaveData locks = JsonUtility.FromJson<LocksSaveData>(json);
            
            if(locks.PersistentLocks != null)
            {
                foreach(string p in locks.PersistentLocks)
                {
                      Unlock(p);
                }
            }
            
            if(locks.m_TempLocks != null && locks.m_TempLocksTime != null)
            {
                int epoch = EpochTime.GetTime();
            
                for(int i = 0; i < locks.m_TempLocks.Length; ++i)
                {
                    // Stored times are absolute, so subtracting now gives the seconds left. A
                    // stored 1000 with now at 700 gives 300, and Unlock adds now back to get 1000.
                    int time = locks.m_TempLocksTime[i] - epoch;

                    // Keeps entries with between 0 and GetUnlockTime() * 60 seconds left. If
                    // GetUnlockTime returns 15, the window is 0 to 900 seconds.
                    if(time >= 0 && time < AdsInitialize.Instance.GetUnlockTime() * 60 + 1) 
                    {
                        Unlock(locks.m_TempLocks[i], time);
                    }
                }
            }
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// A permanent unlock replaces any timed entry for the same key.
    /// </summary>
    public void Unlock(string key)
    {
        Load();
        m_PersistentLocks.Add(key);
        
        m_TempLocks.Remove(key);

        Save();
        Refresh();
    }

    /// <summary>
    /// time is counted in seconds from now. A key that is already unlocked for good is ignored. A
    /// timed entry is only ever extended: if it ends at 2000 and the new end is 1800, the call
    /// returns without saving.
    /// </summary>
    public void Unlock(string key, int time)
    {
        Load();

        if(!m_PersistentLocks.Contains(key))
        {
            time += EpochTime.GetTime();
            
            if(m_TempLocks.ContainsKey(key))
            {
                if(m_TempLocks[key] > time)
                {
                    return;
                }
            }
            
            m_TempLocks[key] = time;

            Save();

            Instance.Refresh();
        }
    }

    /// <summary>
    /// Lock states are recomputed from scratch: a LockBase is locked only when none of its keys
    /// passes IsTypeUnlocked.
    /// </summary>
    public void Refresh()
    {
        if(MapStartComponent.Instance != null)
        {
            MapStartComponent.Instance.RefreshLocks();
        }

        if(LocksManager.Instance != null)
        {
            foreach(LockBase l in LocksManager.Instance.GetLockTypes())
            {
                l.Lock(!l.GetKeys().Any(IsTypeUnlocked));
            }
        }

        if(CameraControll.Instance != null)
        {
            CameraFloorer cf = CameraControll.Instance.GetComponent<CameraFloorer>();
            
            if(cf != null)
            {
                cf.RefreshFloorSituation();
            }
        }
    }

    public bool IsTypeUnlocked(string n)
    {
        Load();
        // AllFree unlocks every key. A timed key stays unlocked until FixedUpdate removes it.
        return App.Instance.AllFree || m_PersistentLocks.Contains(n) || m_TempLocks.ContainsKey(n);
    }

    public HashSet<string> GetLocks()
    {
        Load();
        return m_PersistentLocks;
    }

    /// <summary>
    /// Works as a test-and-set flag. Asking for busy while already busy returns false and changes
    /// nothing, and clearing always succeeds.
    /// </summary>
    public bool SetBusy(bool b)
    {
        if(m_Busy && b)
        {
           return false;    
        }
        
        m_Busy = b;
        return true;
    }

    public bool GetBusy()
    {
        return m_Busy;
    }

    protected void FixedUpdate()
    {
        int epoch = EpochTime.GetTime();
        
        foreach(string k in m_TempLocks.Keys)
        {
            int time = m_TempLocks[k] - epoch;

            if(LocksManager.Instance != null)
            {
                foreach(LockBase l in LocksManager.Instance.GetLockTypes())
                {
                    // Every lock type gets every timed key with its seconds left, which reaches
                    // zero or less on the last tick.
                    l.TimeChanged(k, time);
                }
            }

            if(time <= 0)
            {
                m_Removation.Add(k);
            }
        }
        
        // Refresh runs only when something expired. The removal is not saved here; on the next
        // Load, the entry's negative time left filters it out.
        if(m_Removation.Count > 0)
        {
            foreach(string r in m_Removation)
            {
                m_TempLocks.Remove(r);
            }
        
            m_Removation.Clear();
            Refresh();
        }
    }

    /// <summary>
    /// Inspector button that empties both sets, saves that state and refreshes.
    /// </summary>
    [Sirenix.OdinInspector.Button("Clear")]
    public void ClearButton()
    {
        m_TempLocks.Clear();
        m_PersistentLocks.Clear();
        Save();
        Refresh();
    }
}
