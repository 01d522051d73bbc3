/*
 * Base for game states: StateManager calls Start, Update, Destroy and AutoSave, and the empty
 * defaults let subclasses override only what they need.
 */
using UnityEngine;

public class GameStateBase
{
	protected StateManager			m_Parent;
	protected GameStateProcessType	m_Process;

	public GameStateBase()
	{

	}





	virtual public void Start()
	{
		
	}
	
	virtual public void Destroy()
	{
		
	}
	
	virtual public void Update()
	{

	}
	
	public void SetParent(StateManager parent)
	{
		m_Parent = parent;
	}
	
	protected void SetState(GameStateBase state)
	{
		// Without a parent the request is dropped.
		if(m_Parent != null)
		{
			m_Parent.SetState(state);
		}
	}

	virtual public void OnBackButton()
	{
		SetGuiElementsVisible(false, "State");
	}

	virtual public void SetGuiElementsVisible(bool visible, string owner)
	{
		// The status sent is the negation of visible, keyed by owner; subclasses add their own
		// elements with the same negation.
		GuiElementsManager.Instance.SetElementStatus("Dock", owner, !visible);
	}

	virtual public void AutoSave()
	{
		
	}

	protected void SetGui(bool e)
	{
		GlobalDestinationManager.Instance.m_GuiCamera.enabled = e;
		GlobalDestinationManager.Instance.SetEventSystem(e);
	}

	protected void StartCalendar()
	{
		if(CalendarLoader.Instance != null)
		{
			CalendarLoader.Instance.LoadCalendar();
		}
	}
}
