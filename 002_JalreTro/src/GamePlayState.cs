/*
 * Runs play inside one world. Start either requests the world to load or, when that world is
 * already loaded, finishes setup at once; Update polls the pending load, then loads the save and
 * runs PostLoad. PostLoad shows the world, positions the camera and starts a coroutine on the
 * owning StateManager that disables the GUI camera once fading ends. Going to the map or ship
 * fades in, autosaves, switches state and fades out. Destroy hides the world, clears its name and
 * cleans it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayState : GameStateBase
{
	
	protected int 				m_Floor;
	protected float 			m_X;
	protected string			m_WorldName;
	protected bool 				m_Ship;

	//world manually loaded
	protected WorldAsyncResult	m_Result;

	/// <summary>
	/// Frame of the last AutoSave; -1 means none yet, so the first call always runs.
	/// </summary>
	protected int				m_LastSavedFrame = -1;

	public GamePlayState(string worldName) : base()
	{
		m_Floor = int.MinValue;
		m_X = int.MinValue;
		m_WorldName = worldName;
	}
	
	public GamePlayState(string worldName, int floor, float x, bool ship) : base()
	{
		m_Floor = floor;
		m_X = x;
		m_WorldName = worldName;
		m_Ship = ship;
	}
	
	public override void Start()
	{
		RecordingManager.Instance.DestroyRecordingDialog();
		GuiPrefabsManager.Instance.UnLoadAll();
		InputProcess.Instance.EnableInputs(true);
		GlobalDestinationManager.Instance.m_GuiCamera.enabled = true;

		string loadedWorld = World.Instance.GetWorld();

		if(loadedWorld != m_WorldName)
		{
			// A different world is still loaded, so it is cleaned before the new one is requested;
			// an empty name means nothing is loaded.
			if(loadedWorld != string.Empty)
			{
				new SaveLoadRoutineBase().CleanWorld(false);
			}

			m_Result = World.Instance.SetWorld(m_WorldName);
		}
		else //this level is already loaded
		{
			PostLoad();
			// Null tells Update there is no pending load to wait for.
			m_Result = null;
		}

		SetGuiElementsVisible(true, "State");
	}
	
	public override void Update()
	{
		//wait until world is loaded - then call post main
		if(m_Result != null && m_Result.IsFinished())
		{
			Debug.Log("alvitro IsFinished");
			// The save is read only after the load reports finished, then m_Result is cleared so
			// this runs once.
			new SinglePlayerRoutine(m_WorldName).Load();
			PostLoad();
			m_Result = null;
		}
	}
	
	protected void PostLoad()
	{
		IngameAudio.Instance.ConstructVolume();

		DestinationManager.Instance.m_GameWorldRoot.gameObject.SetActive(true);

		CameraControll.Instance.Enable();
		// Only floors of 0 or more move the camera; the one-argument constructor's int.MinValue
		// skips this.
		if(m_Floor >= 0)
			CameraControll.Instance.SwitchFloor(m_Floor, m_X, true);

		GameButtonsAnimator.Instance.Refresh();

		// Without a parent no coroutine starts, so the GUI camera stays enabled and StartVolume is
		// not called from here.
		if(m_Parent != null)
		{
			m_Parent.StartCoroutine(GuiCameraMethod());
		}

		if(m_Ship)
		{
			DestinationManager.Instance.m_Ship.InitialSaleIn();
		}


	}
	
	protected IEnumerator GuiCameraMethod()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(App.Instance.Intro)
		{
			Fader.Instance.FadeOut();
		}

		while(Fader.Instance.IsOn())
		{
			yield return new WaitForEndOfFrame();
		}


		// Reached only once the fader reports off; Destroy, OnMap and OnShip stop this coroutine,
		// so it cannot disable the camera afterwards.
		GlobalDestinationManager.Instance.m_GuiCamera.enabled = false;
		IngameAudio.Instance.StartVolume();
	}
	
	public override void Destroy()
	{
		//Recording
		if(RecordingManager.Instance != null)
			RecordingManager.Instance.DestroyRecordingDialog();
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state recording"));

		if(FrameManager.Instance != null)
			FrameManager.Instance.Clear();
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state frame"));

		if(CameraControll.Instance != null)
			CameraControll.Instance.Disable();
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state camera control"));

		if(InputProcess.Instance != null)
			InputProcess.Instance.EnableInputs(false);
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state input"));

		if(DestinationManager.Instance != null)
			DestinationManager.Instance.m_GameWorldRoot.gameObject.SetActive(false);
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state destination"));

		if(m_Parent != null)
		{
			// Stops GuiCameraMethod if it is still waiting on the fader.
			m_Parent.StopAllCoroutines();
		}

		if(GuiPrefabsManager.Instance != null)
			GuiPrefabsManager.Instance.Load();
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state guiprefab"));

		SetGuiElementsVisible(false, "State");


		if(World.Instance != null)
			World.Instance.SetWorld(string.Empty);
		else
			AnalyticsManager.LogException(new System.Exception("HIDDEN. Game play state world"));

		new SaveLoadRoutineBase().CleanWorld(true);
	}

	public override void OnBackButton()
	{
		alvitroLog.LogStageEnd(false);
		base.OnBackButton();
		OnMap();
	}

	public virtual void OnMap()
	{
		SetGuiElementsVisible(false, "State");
		IngameAudio.Instance.StopVolume();

		if(m_Parent != null)
		{
			m_Parent.StopAllCoroutines();
		}

		if(GlobalDestinationManager.Instance != null)
		{
			GlobalDestinationManager.Instance.m_GuiCamera.enabled = true;
		}

		// AutoSave runs inside the fade callback before SetState, because SetState destroys this
		// state and Destroy clears and cleans the world.
		Fader.Instance.FadeIn(() =>
		   {
			AutoSave();
			StateManager.Instance.SetState(new MapStateFromGameplay(m_WorldName));
			Fader.Instance.FadeOut();
		   }, false);

        if (CharacterSelection.Instance != null)
        {
            CharacterSelection.Instance.ClosePanel();
        }
	}

	public virtual void OnShip()
	{
		SetGuiElementsVisible(false, "State");
		IngameAudio.Instance.StopVolume();
		
		if(m_Parent != null)
		{
			m_Parent.StopAllCoroutines();
		}
		
		GlobalDestinationManager.Instance.m_GuiCamera.enabled = true;

		Fader.Instance.FadeIn(() =>
		    {
			    AutoSave();
			    StateManager.Instance.SetState(new MapStateShip(m_WorldName));
			    Fader.Instance.FadeOut();
		    }, false);

	}

	public override void AutoSave()
	{	
		int nowFrame = AdvancedTime.Instance.GetFrame();

		// Focus loss, pause and quit can each call this, and within one frame only the first
		// saves: frame 120 saves and records 120, and a second call in frame 120 returns without
		// saving.
		if(nowFrame != m_LastSavedFrame)
		{
			InputProcess.Instance.ForceAllUpHard();
			// Outside PlayMode nothing is written, yet the frame is still recorded.
			if(App.Instance.PlayMode)
			{
                new SinglePlayerRoutine(m_WorldName).Save();
			}

			m_LastSavedFrame = nowFrame;
		}

	}




}
