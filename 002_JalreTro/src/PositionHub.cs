/*
 * Base of a depth-ordering hub. It holds a key, which falls back to the instance hash when the
 * serialized key is empty, and a dirty flag that registrations and position changes set.
 * OnRegister and OnUnregister are empty hooks for subclasses.
 */
using UnityEngine;

public class PositionHub : AdvancedMonoBehaviour
{
	[SerializeField]
	protected string m_Key = string.Empty;
	protected bool m_Dirty;




	protected void Awake()
	{
		if (m_Key == string.Empty)
		{
			m_Key = GetHashCode().ToString();
		}
	}

	public string GetKey()
	{
		return m_Key;
	}



	public void SetDirty()
	{
		m_Dirty = true;
	}

	public void ResetDirty()
	{
		m_Dirty = false;
	}

	public bool IsDirty()
	{
		return m_Dirty;
	}

	public virtual void OnRegister(PositionBase p, bool leviathating){}
	public virtual void OnUnregister(PositionBase p) { }
}
