/*
 * Shared map-screen behaviour. Start enables the GUI and sets up map elements and the clean panel.
 * OnLevel fades into a GamePlayState for a chosen place, OnReload wipes saves, and OnBackButton
 * ends the map's log stage and returns to the intro.
 */
using UnityEngine;

public class MapStateBase : GameStateBase
{
	public override void Start()
	{
		SetGui(true);

		StartCalendar();


		GuiElementsManager.Instance.SetElementStatus("MapHome", "State", false);
		GuiElementsManager.Instance.SetElementStatus("MapReload", "State", true);
		GuiElementsManager.Instance.SetElementStatus("XMassGifts", "State", false);
		SetGuiElementsVisible(true, "State");

		GuiPrefabsManager.Instance.Set("MapCleanPanel", "MapCleanPanel", "MapCleanPanel");

		RefreshReload();

		IngameAudio.Instance.StartVolume();


	}

	public override void Destroy()
	{
		MapLoader.Instance.DisableDelayed();

		SetGuiElementsVisible(false, "State");

		GuiPrefabsManager.Instance.UnSet("MapCleanPanel");
		SetGui(false);
	}

	public override void OnBackButton()
	{
		// MapStartComponent may handle back itself; a true result ends handling here.
		if (MapStartComponent.Instance != null && MapStartComponent.Instance.OnBackButton())
        {
			return;
        }
        
        alvitroLog.LogStageEnd(false);
        base.OnBackButton();

		if(MapLoader.Instance != null)
		{
			MapLoader.Instance.StopAudio();
		}

		// A world still loaded in the background is cleared and cleaned before returning to the
		// intro.
		if (World.Instance.GetWorld() != string.Empty)
		{
			World.Instance.SetWorld(string.Empty);
			new SaveLoadRoutineBase().CleanWorld(true);
		}

		StateManager.Instance.SetState(new IntroState(GameStateAnimationValue.BackInAnimation));

		IngameAudio.Instance.StopVolume();

	}

	public void OnLevel(int index, int floor, float side, bool ship)
	{
		SetGuiElementsVisible(false, "State");
		IngameAudio.Instance.StopVolume();

		Debug.Log("alvitro index:" + index + "floor:" + floor);
		// Index and floor are joined as text: index 2 and floor 1 log as 21.
		alvitroLog.LevelLog (index.ToString() + floor.ToString(), "0", false);

		Fader.Instance.FadeIn(() =>
		                      {
		                          // index must be within App.Instance.AllWorldNames; the state
		                          // switch happens only after the fade-in completes.
		                          StateManager.Instance.SetState(new GamePlayState(App.Instance.AllWorldNames[index], floor, side, ship));
		}, true);
	}

	public void OnReload()
	{
		if (World.Instance.GetWorld() != string.Empty)
		{
			World.Instance.SetWorld(string.Empty);
            new SaveLoadRoutineBase().CleanWorld(true);
		}

		MapCleanDialog.Instance.ShowDialog(true);
		// Saves are reset after the world is unloaded, so RefreshReload then finds none.
		new SaveLoadRoutineBase().ResetSaves();

		
		HintsManager.Instance.ClearDatabase();
		
		RefreshReload();
	}

	protected void RefreshReload()
	{
		bool hasSaves = new SaveLoadRoutineBase().HasSaves();
		// With saves present the status under owner ReloadingPossible is false; with none it is
		// true.
		GuiElementsManager.Instance.SetElementStatus("MapReload", "ReloadingPossible", !hasSaves);
	}

	override public void SetGuiElementsVisible(bool visible, string owner)
	{
		base.SetGuiElementsVisible(visible, owner);
		GuiElementsManager.Instance.SetElementStatus("MapReload", owner, !visible);
		GuiElementsManager.Instance.SetElementStatus("MapHome", owner, !visible);

	}
}
