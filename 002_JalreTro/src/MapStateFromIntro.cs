/*
 * Map entered from the intro: it sets MapReload to false after the base set it true, and enables
 * the loader with no world.
 */
using UnityEngine;

public class MapStateFromIntro : MapStateBase
{

	public override void Start()
	{
		base.Start();

		GuiElementsManager.Instance.SetElementStatus("MapReload", "State", false);

		MapLoader.Instance.Enable(string.Empty, false);

	}
	
}
