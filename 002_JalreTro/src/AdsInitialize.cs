/*
 * Runs an ad request through an ordered list of provider keys and reports success or failure to
 * one delegate supplied by the caller. GetSequence turns the priority data into keys. WatchAd
 * starts ProcessSequence, which requests each provider it resolves, waits for the request and then
 * shows the ad through Watching. The provider's finish callbacks lead to WatchingCompleted or
 * WatchingFailed. Each of these stops every coroutine, closes the loader and clears the delegate,
 * so a run reports its result once. Created services are cached, and pause and fixed-update calls
 * are forwarded to them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

/// <summary>
/// One provider entry, a key and a count. Only entries whose count is above zero go into the
/// sequence.
/// </summary>
[System.Serializable]
public class AdsPriority
{
    public string m_Name;
    public int m_Count;

    public AdsPriority(string name, int count)
    {
        m_Name = name;
        m_Count = count;
    }
}

/// <summary>
/// Wrapper whose field name m_Data matches the top-level key of the default AdPriority JSON.
/// </summary>
[System.Serializable]
public class AdsPriorityData
{
    public List<AdsPriority> m_Data = new List<AdsPriority>();
}

public class AdsInitialize : AdvancedMonoBehaviour
{
    public static AdsInitialize Instance;
     public Dictionary<string, GameObject> m_ServicesObjects = new Dictionary<string, GameObject>();
    public GameObject m_IronSourceEventsPrefab;
    public GameObject m_KidozObject;

    protected List<AdsServicesBase> m_ServicesList = new List<AdsServicesBase>();
    protected UnlockResultDelegate m_ResultMethod;
    protected int m_UnlockTime = 15;

    public static int m_AnalyticsVersion = 1;

    public AdsPriorityData m_Data;

    /// <summary>
    /// The priority list is stored as JSON in PlayerPrefs and falls back to a four-entry default
    /// when nothing is saved. Setting it saves PlayerPrefs immediately.
    /// </summary>
    string m_AdPriority { get { return PlayerPrefs.GetString("AdPriority",
        "{\"m_Data\":[" +
        "{\"m_Name\":\"SUPERAWESOME\",\"m_Count\":5}," +
        "{\"m_Name\":\"KIDOZ\",\"m_Count\":5}," +
        "{\"m_Name\":\"IRONSOURCE\",\"m_Count\":3}," +
        "{\"m_Name\":\"CROSSPROMO\",\"m_Count\":1}" +
        "]}"); }
        set { PlayerPrefs.SetString("AdPriority", value); PlayerPrefs.Save(); } }

    /// <summary>
    /// Counts ads started across sessions. Each set saves PlayerPrefs at once.
    /// </summary>
    protected int m_AdIndex { get { return PlayerPrefs.GetInt("AdIndex", 0); } set { PlayerPrefs.SetInt("AdIndex", value); PlayerPrefs.Save(); } }

    void Awake()
    {
        InstanceStart(ref Instance);
        m_Data = JsonUtility.FromJson<AdsPriorityData>(m_AdPriority);
    }

    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public static bool CanWatchAds()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// NOADS and unknown keys have no service.
    /// </summary>
    public AdsServicesBase GetServiceByKey(string key)
    {
        switch (key)
        {
            case "SUPERAWESOME": return GetOrCreateService<SuperAwesomeAdsServices>();
            case "KIDOZ": return GetOrCreateService<KidozAdsServices>();
            case "IRONSOURCE": return GetOrCreateService<IronSourceAdsServices>();
            case "CROSSPROMO": return GetOrCreateService<CrossPromoAdsServices>();
        }
        return null;
    }

    /// <summary>
    /// Returns the cached service whose exact runtime type is T, so subclasses don't match.
    /// Otherwise it creates, initializes and caches a new one, so each type is initialized only
    /// once.
    /// </summary>
    protected AdsServicesBase GetOrCreateService<T>() where T : AdsServicesBase, new()
    {
        for (int i = m_ServicesList.Count - 1; i >= 0; i--)
        {
            if (m_ServicesList[i].GetType() == typeof(T))
                return m_ServicesList[i];
        }

        T ret = new T();
        ret.Init();
        m_ServicesList.Add(ret);
        return ret;
    }

    void Init(bool newRemoteConfigValues)
    {
    }

    protected IEnumerator PreCreateMethod()
    {
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Resolves every key first, then starts requests only for cached services that allow
    /// preloading. The rest are requested later in ProcessSequence.
    /// </summary>
    public void PreloadAd()
    {
        foreach (string key in GetSequence())
        {
            GetServiceByKey(key);
        }

        foreach (AdsServicesBase service in m_ServicesList)
        {
            if (service.CanBePreloaded())
                service.StartRequestAd();
        }
    }

    /// <summary>
    /// With the default data all four counts are positive, so the result is the four names in list
    /// order followed by NOADS. A null m_Data yields just NOADS.
    /// </summary>
    protected List<string> GetSequence()
    {
        List<string> ret = new List<string>();

        if (m_Data != null && m_Data.m_Data != null)
        {
            for (int i = 0; i < m_Data.m_Data.Count; i++)
            {
                if (m_Data.m_Data[i].m_Count > 0)
                    ret.Add(m_Data.m_Data[i].m_Name);
            }
        }

        ret.Add("NOADS");
        return ret;
    }

    public void WatchAd(UnlockResultDelegate d)
    {
        List<string> seq = GetSequence();
        StartCoroutine(ProcessSequence(seq, d));
    }

    protected IEnumerator ProcessSequence(List<string> sequence, UnlockResultDelegate d)
    {
        // Stored here so the finish callbacks, which take no arguments, can reach the caller.
        m_ResultMethod = d;
        Loader.Instance.Open();

        // One timestamp covers the whole run, so the five-second wait is shared. If the first
        // provider uses 4 seconds, the next one gets only about 1.
        float timeRequestStarted = Time.time;

        for (int r = 0; r < sequence.Count; r++)
        {
            AdsServicesBase service = GetServiceByKey(sequence[r]);
            if (service == null)
                continue;

            // Preloadable services were already requested in PreloadAd.
            if (!service.CanBePreloaded())
                service.StartRequestAd();

            while ((!service.IsRequestFinished()) && (Time.time - timeRequestStarted < 5f))
                yield return null;

            // A provider that timed out or can't show an ad falls through to the next key.
            if (service.IsRequestFinished() && service.CanWatchAdd())
            {
                // If the service reports failure without firing its callback, this loop goes on to
                // the next key.
                yield return StartCoroutine(Watching(service));
            }
        }

        // Reached when every key has been tried and no finish callback stopped this coroutine.
        WatchingFailed();
    }

    protected IEnumerator Watching(AdsServicesBase service)
    {
        service.m_OnAdFinishedUnsuc = WatchingFailed;
        service.m_OnAdFinished = WatchingCompleted;
        service.WatchAd();

        // Counted when the ad is shown, before it is known whether the ad completes.
        m_AdIndex++;

        while (!service.IsWatchingFailed())
            yield return null;
    }

    protected void WatchingFailed()
    {
        // Ends ProcessSequence and Watching, so no further provider is tried after a result.
        StopAllCoroutines();
        Loader.Instance.Close();

        if (m_ResultMethod != null)
            m_ResultMethod(LockEffectType.UnlockUnsucc);

        // Cleared so that a second callback in the same run reports nothing.
        m_ResultMethod = null;
    }

    protected void WatchingCompleted()
    {
        StopAllCoroutines();
        Loader.Instance.Close();

        if (m_ResultMethod != null)
            m_ResultMethod(LockEffectType.UnlockSucc);

        m_ResultMethod = null;
    }

    protected void OnApplicationPause(bool p)
    {
        for (int i = m_ServicesList.Count - 1; i >= 0; i--)
        {
            m_ServicesList[i].OnApplicationPause(p);
        }
    }

    protected void FixedUpdate()
    {
        for (int i = m_ServicesList.Count - 1; i >= 0; i--)
        {
            m_ServicesList[i].FixedUpdate();
        }
    }

    public int GetUnlockTime()
    {
        return m_UnlockTime;
    }
}
