/*
 * Shared base for map camera movers, with a static helper that toggles the world button and the
 * per-island buttons.
 */
using UnityEngine;

public class MapCameraMoverBase : CameraMoverBase
{
    public static void SetButtons(bool island, bool level, int islandIndex)
    {
        bool worldButtonEnabled = !island;

        GuiElementsManager.Instance.SetElementStatus("MapButton1", "MapStartComponent", worldButtonEnabled);

        for(int i=0; i < App.Instance.AllWorldNames.Count; ++i)
        {
            // An island button is disabled only when level is true and i equals islandIndex. For
            // example, (false, true, 2) leaves every button enabled except MapButton2_2.
            bool levelButtonEnabled = !level || islandIndex != i;
            GuiElementsManager.Instance.SetElementStatus("MapButton2_"+i, "MapStartComponent", levelButtonEnabled);
        }
    }
}
