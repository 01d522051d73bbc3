/*
 * Singleton at the end of the analytics inheritance chain. Its logging entry points and dispatch
 * steps have empty bodies, so calls into it record nothing. DispatchAll goes on only when
 * App.Instance.Services is set, and then runs the base dispatch before the object and zone steps.
 */
using System;
using System.Collections.Generic;

public class AnalyticsManager : AnalyticsManagerUnityLog
{
	public static void LogException(Exception e, string target = "")
	{
	}

	public static void SetUserProperty(string key, string value)
	{
	}

	public static void LogActions(string log)
	{
	}

	public static void SetCustomKey(string key, string s)
	{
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
	}

	protected void DispatchObjects()
	{
	}

	public void guiLogEvent(string name)
	{
	}
	public void comLogEvent(string name)
	{

	}

	public void SingleTimeObject(string name)
	{

	}

	protected override void FixedUpdate()
	{
	}

	public void SetScreen(string screen)
	{
	}

	protected void DispatchGamePlayZones()
	{
	}
}
