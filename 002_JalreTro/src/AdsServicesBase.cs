/*
 * Tracks one ad provider through a request and a viewing in the single status field. A request
 * moves the field from RequestInProgress to RequestCompleted or RequestFailed. WatchAd then moves
 * it to Watching, and OnWatchCompleted or OnWatchFailed moves it to WatchingCompleted or
 * WatchingFailed. Each step logs an analytics event made of "ADS_", the analytics version, a step
 * tag and the provider name. Subclasses override the virtual hooks for a real provider and call
 * the base methods so the status and events stay in step.
 */
using UnityEngine;
using ValraDex;

public enum RequestResult
{
    NoRequest,
    RequestInProgress,
    RequestCompleted,
    RequestFailed,
    Watching,
    WatchingCompleted,
    WatchingFailed,
}
    

public class AdsServicesBase
{
    /// <summary>
    /// Despite its name, this field holds the whole RequestResult state, not only whether a request
    /// completed.
    /// </summary>
    public RequestResult m_RequestCompleted;
    
    public delegate void AdsDelegate();
    public AdsDelegate m_OnWatchFailed;
    public AdsDelegate m_OnAdFinished;
    public AdsDelegate m_OnAdFinishedUnsuc;

    public virtual void Init()
    {}

    public void SetUnlockTime(int time)
    {
        m_UnlockTime = time;
    }

    public virtual void StartRequestAd()
    {
        Debug.Log("@@@@@@@@@@@@@@@@@@@ Start request " + this);
        m_RequestCompleted = RequestResult.RequestInProgress;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_Request_" +  GetName());
    }

    
    public virtual void OnRequestCompleted()
    {
        Debug.Log("@@@@@@@@@@@@@@@@@@@ Request completed " + this);
        m_RequestCompleted = RequestResult.RequestCompleted;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_RequestFinish_" +  GetName());
    }

    public virtual void OnRequestFailed()
    {
        Debug.Log("@@@@@@@@@@@@@@@@@@@ Request failed " + this);
        m_RequestCompleted = RequestResult.RequestFailed;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_RequestFail_" +  GetName());
    }

    /// <summary>
    /// True once the request has ended either way, so a caller polling this stops waiting on
    /// failure too.
    /// </summary>
    public virtual bool IsRequestFinished()
    {
        return m_RequestCompleted == RequestResult.RequestCompleted || 
               m_RequestCompleted == RequestResult.RequestFailed;
    }

    /// <summary>
    /// Only RequestCompleted counts as showable, and the answer is logged each time. Watching or
    /// WatchingCompleted return false, so a new request is needed before the next show.
    /// </summary>
    public virtual bool CanWatchAdd()
    {
        LogCanWatchAd(m_RequestCompleted == RequestResult.RequestCompleted);
        return m_RequestCompleted == RequestResult.RequestCompleted;
    }

    public virtual void WatchAd()
    {
        m_RequestCompleted = RequestResult.Watching;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_Show_" +  GetName());
    }

    public bool IsWatchingFailed()
    {
        return m_RequestCompleted == RequestResult.WatchingFailed;
    }

    /// <summary>
    /// The finish callback runs once and is then cleared, so a second completion does nothing
    /// unless a new callback is assigned.
    /// </summary>
    public virtual void OnWatchCompleted()
    {
        m_RequestCompleted = RequestResult.WatchingCompleted;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_Unlocked_" +  GetName());
        
        if(m_OnAdFinished != null)
        {
            m_OnAdFinished();
            m_OnAdFinished = null;
        }
    }
    
    protected virtual void OnWatchFailed()
    {
        m_RequestCompleted = RequestResult.WatchingFailed;
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() + "_WatchFailed_" +  GetName());
    }

    
    public virtual void OnApplicationPause(bool p)
    {
        
    }

    protected void LogCanWatchAd(bool value)
    {
        AnalyticsManager.Instance.comLogEvent("ADS_" + GetVersion() +  "_CanShow_" +  GetName() +  "_" + value);
    }

    /// <summary>
    /// The runtime type name with "AdsServices" removed: a type AdsServicesVideo gives "Video".
    /// </summary>
    protected virtual string GetName()
    {
        return this.GetType().ToString().Replace("AdsServices", "");
    }

    protected string GetVersion()
    {
        return AdsInitialize.m_AnalyticsVersion.ToString();
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual bool CanBePreloaded()
    {
        return true;
    }

    /// <summary>
    /// Written by SetUnlockTime and defaults to 15. No member of this class reads it.
    /// </summary>
    int m_UnlockTime = 15;
}
