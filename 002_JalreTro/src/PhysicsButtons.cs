/*
 * Singleton list of button bodies whose Refresh is run on demand by RefreshButtons.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsButtons : AdvancedMonoBehaviour
{
	public static PhysicsButtons Instance;

	protected List<PhysicsBody> m_Buttons = new List<PhysicsBody>();

	#region Inits and defaults
	protected void Awake()
	{
		this.InstanceStart(ref Instance);
	}
	#endregion


	#region Destructor
	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}
	#endregion


	#region Management
	public void AddButton(PhysicsBody b)
	{
		m_Buttons.Add(b);
	}
	public void RemoveButton(PhysicsBody b)
	{
		m_Buttons.Remove(b);
	}
	#endregion


	#region Simulations
	public void RefreshButtons()
	{
		for (int i = m_Buttons.Count - 1; i >= 0; --i)
		{
			// Destroyed Unity objects compare equal to null, so dead entries are dropped; walking
			// backwards keeps RemoveAt from skipping an entry.
			if (m_Buttons[i] != null)
			{
				m_Buttons[i].Refresh();
			}
			else
			{
				m_Buttons.RemoveAt(i);
			}
		}
	}
	#endregion
}
