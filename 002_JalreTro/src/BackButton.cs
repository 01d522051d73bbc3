/*
 * Holds a callback set from code and records once that callback has run through CallEvent.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
	private ActionDelegate m_Event;
	private bool m_Invoked;

	public void SetEvent(ActionDelegate del)
	{
		m_Event = del;
	}
	public void CallEvent()
	{
		m_Event();
		m_Invoked = true;
	}
	public bool IsInvoked()
	{
		return m_Invoked;
	}
}
