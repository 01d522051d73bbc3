/*
 * Singleton at the end of the analytics inheritance chain. Its static entry points hand exceptions,
 * action trails, custom keys and user properties to Crashlytics and Firebase Analytics; events go
 * to Firebase Analytics at once, object uses are counted per name and the time on each screen zone
 * is summed, both sent by DispatchAll. DispatchAll goes on only when App.Instance.Services is set,
 * and then runs the base dispatch before the object and zone steps.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;

public class AnalyticsManager : AnalyticsManagerUnityLog
{
	public static void LogException(Exception e, string target = "")
	{
		Firebase.Crashlytics.Crashlytics.Log(target);
		Firebase.Crashlytics.Crashlytics.LogException(e);
	}

	public static void SetUserProperty(string key, string value)
	{
		FirebaseAnalytics.SetUserProperty(key, value);
	}

	public static void LogActions(string log)
	{
		Firebase.Crashlytics.Crashlytics.Log(log);
	}

	public static void SetCustomKey(string key, string s)
	{
		Firebase.Crashlytics.Crashlytics.SetCustomKey(key, s);
	}

	public static AnalyticsManager Instance;

	public void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	protected Dictionary<string, float> m_ZoneTimes = new Dictionary<string, float>();
	/// <summary>
	/// Holds per-name object counts plus a running total, kept by AnalyticsManagerContainer.
	/// </summary>
	protected AnalyticsManagerContainer m_Objects = new AnalyticsManagerContainer();

	protected string m_LastScreen = string.Empty;

	protected override void DispatchAll()
	{
		if (!App.Instance.Services)
		{
			return;
		}
		base.DispatchAll();

		DispatchObjects();
		DispatchGamePlayZones();
	}

	public void objLogEvent(string objectName, bool character)
	{
		m_Objects.Add(objectName, character);
	}

	/// <summary>
	/// One event per counted name since the last dispatch, then the counts start again.
	/// </summary>
	protected void DispatchObjects()
	{
		foreach (var o in m_Objects.GetDictionary())
		{
			FirebaseAnalytics.LogEvent(o.Value.Character ? "Character" : "Object", new Parameter("name", o.Key), new Parameter("count", o.Value.Count));
		}
		m_Objects.Clear();
	}

	public void guiLogEvent(string name)
	{
		FirebaseAnalytics.LogEvent("Gui", new Parameter("name", name));
	}
	public void comLogEvent(string name)
	{
		FirebaseAnalytics.LogEvent(name);
	}

	/// <summary>
	/// Counts the object once per dispatch, however often it is used.
	/// </summary>
	public void SingleTimeObject(string name)
	{
		if (!m_Objects.GetDictionary().ContainsKey(name))
		{
			objLogEvent(name, false);
		}
	}

	/// <summary>
	/// Adds each physics step to the time of the screen zone last seen, while a screen zones
	/// manager (a world) is there.
	/// </summary>
	protected override void FixedUpdate()
	{
		if (m_LastScreen != string.Empty && AnalyticsScreenZonesManager.Instance != null)
		{
			float time;
			m_ZoneTimes.TryGetValue(m_LastScreen, out time);
			m_ZoneTimes[m_LastScreen] = time + Time.fixedDeltaTime;
		}
	}

	public void SetScreen(string screen)
	{
		m_LastScreen = screen;
	}

	/// <summary>
	/// One event per screen zone with its seconds since the last dispatch, then the times start again.
	/// </summary>
	protected void DispatchGamePlayZones()
	{
		foreach (var z in m_ZoneTimes)
		{
			FirebaseAnalytics.LogEvent("Zone", new Parameter("name", z.Key), new Parameter("time", z.Value));
		}
		m_ZoneTimes.Clear();
	}
}
