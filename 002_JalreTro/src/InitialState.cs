/*
 * First state. Start prepares GUI elements, and the first Update moves to the intro or, without an
 * intro, straight into play in the default world. Destroy turns off input, the intro when present,
 * the GUI camera and the event system.
 */
using UnityEngine;

public class InitialState : GameStateBase {
	protected GameObject	m_Precache;

	protected int			m_Frames = 1;

	public override void Start()
	{
		if(App.Instance.Intro)
			GuiPrefabsManager.Instance.Load();

		GuiElementsManager.Instance.SetElementStatus("MoreAppsIcon", "State", true);
		GuiElementsManager.Instance.SetElementStatus("MapHome", "State", true);
		GuiElementsManager.Instance.SetElementStatus("MapReload", "State", true);
		GuiElementsManager.Instance.SetElementStatus("XMassGifts", "State", true);
	}

	public override void Update()
	{
		// Starting at 1, the first Update reaches 0 and switches state; the switch replaces this
		// state, so it does not fire again.
		m_Frames--;
		if(m_Frames == 0)
		{
			if(App.Instance.Intro)
			{
				SetState(new IntroState(GameStateAnimationValue.StartInAnimation));
			}
			else
			{
				GlobalFader.FadeOutAndDestroy();
		        SetState(new GamePlayState(App.Instance.DefaultWorld));
			}
		}
	}
	
	public override void Destroy()
	{
		InputProcess.Instance.EnableInputs(false);

		if(Intro.Instance != null)
			Intro.Instance.Disable(true);

		GlobalDestinationManager.Instance.m_GuiCamera.enabled = false;
		GlobalDestinationManager.Instance.SetEventSystem(false);
	}



	
	
}
