/*
 * Intro screen state. Start registers its GUI prefabs, enables the intro with the given animation
 * value, turns the GUI camera and event system on, fades out the global fader and registers Intro
 * with FrameManager. Destroy unsets the prefabs and turns these off again.
 */
using UnityEngine;
using ValraDex;

public class IntroState : GameStateBase
{
	protected GameStateAnimationValue	m_StartValue;

	bool m_UpdateCheckerShowed = false;
	
	public IntroState(GameStateAnimationValue startValue)
	{
		m_StartValue = startValue;
	}
	
	public override void Start ()
	{
		base.Start ();

		RecordingManager.Instance.DestroyRecordingDialog();
		RecordingManager.Instance.Clear();

		GuiPrefabsManager.Instance.Set("GrownUpsIcon", "GrownUpsIcon", "GrownUpsIcon");
		GuiPrefabsManager.Instance.Set("GrownUps", "GrownUps", GlobalDestinationManager.Instance.m_Services);
		GuiPrefabsManager.Instance.Set("BackPanel", "BackPanel", "BackPanel");

		Intro.Instance.Enable(m_StartValue);

		SetGui(true);

		GlobalFader.FadeOutAndDestroy();

		StartCalendar();
		SetGuiElementsVisible(true, "State");

		FrameManager.Instance.Register("Intro");



	}

	public override void SetGuiElementsVisible(bool visible, string owner)
	{
		base.SetGuiElementsVisible(visible, owner);
		// Adds MoreAppsIcon to the toggled elements, with the same negated status as the base.
		GuiElementsManager.Instance.SetElementStatus("MoreAppsIcon", owner, !visible);


	}

	public override void OnBackButton()
	{
		// Does not call the base, so back here never hides the GUI; it shows the exit dialog, or
		// closes the back window when it is already open.
		if(!BackWindow.Instance.IsOpened())
		{
			AlvitroHelper.Show_exit_dialog ();
		}
		else
		{
			BackWindow.Instance.ShowDialog (false);
        }
	}

	public override void Destroy ()
	{
		GuiPrefabsManager.Instance.UnSet("GrownUpsIcon");
		GuiPrefabsManager.Instance.UnSet("GrownUps");
		GuiPrefabsManager.Instance.UnSet("MoreApps");
		GuiPrefabsManager.Instance.UnSet("BackPanel");

		Intro.Instance.Disable(false);
		SetGui(false);

		SetGuiElementsVisible(false, "State");

		FrameManager.Instance.Unregister("Intro");
	}
}
