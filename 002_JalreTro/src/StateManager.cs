/*
 * Holds the single active game state and forwards Update to it. It replaces the state through
 * SetState and asks it to autosave when the app loses focus, pauses or quits.
 */
using UnityEngine;

public class StateManager : AdvancedMonoBehaviour
{

	static public StateManager Instance;

	private GameStateBase 	m_State;



	

	protected void Awake()
	{
        InstanceStart(ref Instance);
	}

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
							
							
	
	public void SetState(GameStateBase state)
	{
		if(m_State != null)
		{
			m_State.Destroy();
		}

		// The old state is destroyed before the new one starts. The parent is set before Start so
		// the new state can run coroutines on this component.
		m_State = state;
		m_State.SetParent(this);
		m_State.Start();


	}
	
	public GameStateBase GetState()
	{
		return m_State;
	}

	
	protected void Update()
	{
		if(m_State != null)
		{
			m_State.Update();
		}
	}
	
	protected void OnApplicationFocus(bool focus)
	{
		if(!focus)
		{
			if(m_State != null)
			{
				m_State.AutoSave();
			}
		}
	}
	
	protected void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			if(m_State != null)
			{
				m_State.AutoSave();
			}
		}
	}
	
	protected void OnApplicationQuit()
	{
		if(m_State != null)
		{
			m_State.AutoSave();
		}
	}
}
