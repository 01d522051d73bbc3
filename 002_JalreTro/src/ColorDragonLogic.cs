/*
 * Keeps a single shared registry of dragon behaviour models in three lists: auto-flying, standing
 * and snapped. Registering a model that is already present does nothing, and unregistering a
 * missing one does nothing. The getters return the live lists, not copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorDragonLogic : AdvancedMonoBehaviour
{
	public static ColorDragonLogic Instance;
	protected List<BehaviourModelBase>m_AutoFly = new List<BehaviourModelBase>();
	protected List<BehaviourModelBase>m_Snapped = new List<BehaviourModelBase>();
	protected List<BehaviourModelBase>m_Standing = new List<BehaviourModelBase>();
	protected HashSet<DynamicObject>m_FallingObjects = new HashSet<DynamicObject>();

	protected void Awake()
	{
		InstanceStart(ref Instance);
	}

	protected void OnDestroy()
	{
		InstanceStop(ref Instance);
	}

	public void RegisterStanding(BehaviourModelBase b)
	{
		if(!m_Standing.Contains(b))
			m_Standing.Add(b);
	}

	public void UnregisterStanding(BehaviourModelBase b)
	{
		m_Standing.Remove(b);
	}

	public List<BehaviourModelBase> GetStanding()
	{
		// Callers get the live list, so changes they make alter the registry.
		return m_Standing;
	}

	public void RegisterAutoFly(BehaviourModelBase b)
	{
		if(!m_AutoFly.Contains(b))
			m_AutoFly.Add(b);
	}

	public void UnregisterAutoFly(BehaviourModelBase b)
	{
		m_AutoFly.Remove(b);
	}

	public List<BehaviourModelBase> GetAutoFlyDragons()
	{
		return m_AutoFly;
	}

	public int GetDragonIndex(BehaviourModelBase m)
	{
		// The index is the position in the order auto-fly, then standing, then snapped. With 2
		// auto-fly and 3 standing models, the first snapped model gets index 5. A model in several
		// lists gets its first position.
		List<BehaviourModelBase>list = new List<BehaviourModelBase>();
		list.AddRange(m_AutoFly.ToArray());
		list.AddRange(m_Standing.ToArray());
		list.AddRange(m_Snapped.ToArray());

		var index = list.IndexOf(m);
		// An unregistered model gets int.MaxValue, which ranks it after every registered one.
		if(index < 0)
			index = int.MaxValue;

		return index;
	}

	public void RegisterSnapped(BehaviourModelBase b)
	{
		if(!m_Snapped.Contains(b))
			m_Snapped.Add(b);
	}

	public void UnregisterSnapped(BehaviourModelBase b)
	{
		m_Snapped.Remove(b);
	}

	public List<BehaviourModelBase> GetSnapped()
	{
		return m_Snapped;
	}
}
