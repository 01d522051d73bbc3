/*
 * Decides which hints may still be shown and saves a per-key counter in PlayerPrefs as JSON. Keys
 * and Counts are parallel lists, so index i of one always goes with index i of the other.
 * StartHint asks MustShowKey before creating a HintEntity, and the entity later calls Add once its
 * animation has played, which advances the counter. FinalizeKey pushes a counter past the limit so
 * that key is never shown again.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Serialized through JsonUtility, so the two lists must stay the same length and order.
/// </summary>
public class HintsManagerData
{
    public List<string> Keys;
    public List<int> Counts;
}

public class HintsManager : TrackingManagerBase
{
    public static HintsManager Instance;

    [SerializeField]
    protected int m_Interval;
    [SerializeField]
    protected int m_MaxCount;

    protected HintsManagerData m_Data;

    protected void Awake()
    {
        LoadData();

        this.InstanceStart(ref Instance);
    }
    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }
    /// <summary>
    /// Requires m_Interval above zero, because integer % and / throw on zero. A key seen for the
    /// first time is added with count 0 and shown. After that, the hint shows when the next count
    /// is 1 modulo the interval and still below the limit. With interval 3 and max 2: a stored 1
    /// becomes 2, is refused and saved; 3 is refused; 4 shows (4 % 3 = 1, 4 / 3 = 1 &lt; 2); 7 is
    /// refused because 7 / 3 = 2. When the answer is true the count is not stored here, because Add
    /// stores it after the hint plays.
    /// </summary>
    public bool MustShowKey(String key)
    {
        for(int i = 0; i < m_Data.Keys.Count; i++)
        {
            if (key == m_Data.Keys[i])
            {
                var count = m_Data.Counts[i] + 1;
                var result = count % m_Interval == 1 && count / m_Interval < m_MaxCount;
                if(!result)
                {
                    m_Data.Counts[i] = count;
                    SaveData();
                }
                return result;
            }
        }

        m_Data.Keys.Add(key);
        m_Data.Counts.Add(0);
        return true;
    }
    /// <summary>
    /// Only keys already in the list are counted; an unknown key is ignored.
    /// </summary>
    public void Add(String key)
    {
        for (int i = 0; i < m_Data.Keys.Count; i++)
        {
            if (key == m_Data.Keys[i])
            {
                m_Data.Counts[i] = m_Data.Counts[i] + 1;
                SaveData();
            }
        }
    }
    /// <summary>
    /// Sets the count to 2 × interval × max. With interval 3 and max 2 that is 12, so the next
    /// check gives 13 / 3 = 4, which is not below 2, and the hint stays hidden. An unknown key is
    /// added with that value.
    /// </summary>
    public void FinalizeKey(String key)
    {
        var val = 2 * m_Interval * m_MaxCount;
        for (int i = 0; i < m_Data.Keys.Count; i++)
        {
            if (key == m_Data.Keys[i])
            {
                m_Data.Counts[i] = val;
                SaveData();
                return;
            }
        }

        m_Data.Keys.Add(key);
        m_Data.Counts.Add(val);

        SaveData();
    }

    /// <summary>
    /// A missing, empty or unparsable string leaves m_Data null, and that is then replaced with
    /// empty lists, so later calls can always index both lists.
    /// </summary>
    protected void LoadData()
    {
        var json = PlayerPrefs.GetString("HintsManagerJson", string.Empty);
        try
        {
            m_Data = JsonUtility.FromJson<HintsManagerData>(json);
        }
        catch (Exception) { }

        if (m_Data == null)
        {
            m_Data = new HintsManagerData();
        }
        if (m_Data.Keys == null)
        {
            m_Data.Keys = new List<string>();
        }
        if (m_Data.Counts == null)
        {
            m_Data.Counts = new List<int>();
        }
    }
    protected void SaveData()
    {
        var json = JsonUtility.ToJson(m_Data);
        PlayerPrefs.SetString("HintsManagerJson", json);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// A null or empty key skips the count check, so such hints show every time; a key that is
    /// refused returns null.
    /// </summary>
    public HintEntity StartHint(Transform t, Transform dynamicTransform, string prefab, string key, float delay, float scale)
    {
        if(!string.IsNullOrEmpty(key))
        {
            if (Instance.MustShowKey(key))
            {
                var h = new HintEntity(t, transform, dynamicTransform, prefab, key, delay, scale);
                StartEntity(h);
                return h;
            }
            return null;
        }
        else
        {
            var h = new HintEntity(t, transform, dynamicTransform, prefab, key, delay, scale);
            StartEntity(h);
            return h;
        }
    }
    /// <summary>
    /// Wipes every counter in the saved data as well as in memory.
    /// </summary>
    [Button("Clear hints")]
    public void ClearDatabase()
    {
        m_Data = new HintsManagerData();
        m_Data.Keys = new List<string>();
        m_Data.Counts = new List<int>();

        SaveData();
    }
}
