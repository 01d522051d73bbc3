/*
 * Base lock component that holds the lock's main key, any extra keys and an optional countdown
 * display. Subclasses override Lock, PlayEffect, OnCommand and IsLocked. TimeChanged forwards a
 * remaining time to the attached LockTime only when the key matches one of this lock's keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockBase : AdvancedMonoBehaviour
{
	[SerializeField]
	protected string m_MainKey;
	[SerializeField]
	protected List<string> m_OtherKeys;

	protected LockTime m_LockTime;

	public void SetKeys(string m, List<string> o)
	{
		m_MainKey = m;
		m_OtherKeys = o;
	}

	/// <summary>
	/// The main key comes first. m_OtherKeys must be non-null, because ToArray is called on it.
	/// </summary>
	public virtual List<string> GetKeys()
	{
		List<string> result = new List<string>();
		result.Add(m_MainKey);
		result.AddRange(m_OtherKeys.ToArray());
		return result;
	}

	public virtual void Lock(bool locked)
	{
	}

	public virtual void PlayEffect(LockEffectType e)
	{
	}

	public virtual void OnCommand(string command)
	{
		Debug.Log("Command : " + command);
	}

	public void SetLockTime(LockTime t)
	{
		m_LockTime = t;
	}

	/// <summary>
	/// Does nothing until SetLockTime has attached a display.
	/// </summary>
	public virtual void TimeChanged(string key, float time)
	{
		if (m_LockTime != null)
		{
			if (m_MainKey == key || m_OtherKeys.Contains(key))
			{
				m_LockTime.SetTime(time);
			}
		}
	}

	protected virtual void Update()
	{
	}

	public virtual bool IsLocked()
	{
		return false;
	}
}
