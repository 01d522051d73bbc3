/*
 * Tracks dropped objects per floor. When a floor holds more than m_ObjectCountOnFloor, it destroys
 * randomly chosen objects that have lain idle for at least m_MinObjectIdleTime. Objects register
 * under their floor index, and unregistering searches every floor and drops lists that end up
 * empty. Clearing runs over all floors around saving and loading, or over all floors but one
 * through ClearExcept.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoDestroyObjectsManager : AdvancedMonoBehaviourWithInit
{
	public static AutoDestroyObjectsManager Instance;

	[SerializeField]
	protected int m_ObjectCountOnFloor;
	[SerializeField]
	protected float m_MinObjectIdleTime;

	protected Dictionary<int, List<AutoDestroyComponent>> m_Objects = new Dictionary<int, List<AutoDestroyComponent>>();

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	private void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	public void Register(AutoDestroyComponent c)
	{
		var floorIndex = c.GetFloor();
		if (!m_Objects.ContainsKey(floorIndex))
		{
			m_Objects[floorIndex] = new List<AutoDestroyComponent>();
		}
		m_Objects[floorIndex].Add(c);
	}

	public void UnRegister(AutoDestroyComponent c)
	{
		var toRemove = new List<int>();
		foreach (var kv in m_Objects)
		{
			// Every floor is searched because the object's floor may differ from the one it
			// registered on. Empty lists are removed afterwards, since the dictionary cannot
			// change while it is being enumerated.
			kv.Value.Remove(c);
			if (kv.Value.Count == 0)
			{
				toRemove.Add(kv.Key);
			}
		}
		foreach (var removeKey in toRemove)
		{
			m_Objects.Remove(removeKey);
		}
	}

	protected void Test(int floorIndex)
	{
		var count = 0;
		if (m_Objects.ContainsKey(floorIndex))
		{
			count = m_Objects[floorIndex].Count;
		}

		Debug.Log(count);
	}

	protected void ProcessClearing(int floorIndex)
	{
		if (m_Objects.ContainsKey(floorIndex))
		{
			// The loop runs backwards so RemoveAt does not skip entries. Destroyed Unity objects
			// compare equal to null.
			for (var i = m_Objects[floorIndex].Count - 1; i >= 0; --i)
			{
				if (m_Objects[floorIndex][i] == null)
				{
					m_Objects[floorIndex].RemoveAt(i);
				}
			}

			if (m_Objects[floorIndex].Count > m_ObjectCountOnFloor)
			{
				var t = EpochTime.GetTime() - (int)m_MinObjectIdleTime;
				var toDestroy = new List<AutoDestroyComponent>();

				foreach (var obj in m_Objects[floorIndex])
				{
					if (t >= obj.GetTime())
					{
						toDestroy.Add(obj);
					}
				}

				// For example, with a limit of 10, 13 listed objects and 2 idle ones, 3 are over
				// the limit but only 2 are destroyed.
				var realDestroyCount = m_Objects[floorIndex].Count - m_ObjectCountOnFloor;
				if (realDestroyCount > toDestroy.Count)
				{
					realDestroyCount = toDestroy.Count;
				}

				for(var i = 0; i < realDestroyCount; ++i)
				{
					// The object's parent GameObject is destroyed, not the component's own
					// GameObject. A pick leaves the list, so no object is chosen twice.
					var pick = UnityEngine.Random.Range(0, 100000) % toDestroy.Count;
					GameObjectHelper.SafeDestroyObject(toDestroy[pick].GetParentObject().gameObject);
					toDestroy.RemoveAt(pick);
				}
			}
		}
	}

	public void PostLoad()
	{
		ClearExcept(-1);
	}

	public void PreSave()
	{
		ClearExcept(-1);
	}

	public void ClearExcept(int floor)
	{
		for (var i = 0; i < FloorsManager.Instance.GetFloorTransforms().Length; ++i)
		{
			if (i != floor)
			{
				ProcessClearing(i);
			}
		}
	}

	public void Clear(int floor)
	{
		ProcessClearing(floor);
	}
}
