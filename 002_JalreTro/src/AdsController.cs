/*
 * Keeps content unlocked for a fixed number of minutes after an ad is watched. The watch time is
 * saved as a string in PlayerPrefs, so it survives restarts. SetTimeWatched stores the current
 * time. IsUnlockedWithAds and Start reload that time before using it, and GetTimeleftString
 * formats the minutes and seconds that remain.
 */
using System;
using UnityEngine;


public class AdsController : MonoBehaviour
{
    private int m_UnlockedWithAdsTime = 20;

    public static AdsController m_Instance;

    public DateTime m_TimeWatched;

    public void SetTimeWatched()
    {
        m_TimeWatched = DateTime.Now;
        PlayerPrefs.SetString("AdsTimer", m_TimeWatched.ToString());
    }

    public bool IsUnlockedWithAds()
    {
        LoadTimer();
        return  (((DateTime.Now - m_TimeWatched).TotalMinutes) < m_UnlockedWithAdsTime);
    }


    private void Awake()
    {
        if (m_Instance == null)
            m_Instance = this;
    }

    private void Start()
    {
        LoadTimer();
    }

    public void UpdateMaxTimer(bool newData)
    {
        m_UnlockedWithAdsTime = 10;  
    }

    public string GetTimeleftString()
    {
        TimeSpan diff = (DateTime.Now - m_TimeWatched);
        diff = new TimeSpan(0, m_UnlockedWithAdsTime, 0) - diff;
        // Only the Minutes and Seconds parts are formatted. For example, a 20 minute window with
        // 5.5 minutes elapsed leaves 14:30.
        return (diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00"));
    }

    private void LoadTimer()
    {
        if (PlayerPrefs.HasKey("AdsTimer"))
        {
            m_TimeWatched = DateTime.Parse(PlayerPrefs.GetString("AdsTimer"));
        }
        else
        {
            // With no saved time, a date far in the past makes the unlock window already expired.
            m_TimeWatched = new DateTime(2000, 1, 1);
        }
    }
}
