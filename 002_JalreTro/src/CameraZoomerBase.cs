/*
 * Shared zoom notification. It tells every registered InputCharacterDraggingPlacementModel and
 * every UniversalSelectorBase under the camera that the orthographic size changed, then refreshes
 * continuous physics. Subclasses call it after each size change.
 */
using UnityEngine;


public class CameraZoomerBase : AdvancedMonoBehaviour
{
    protected void OnZooming()
    {
        var m_registratorDrop = RegisterManager.Instance.GetComponent<DragObjectsRegistrator>();
        
        foreach (var drag in m_registratorDrop.GetObjects().Values)
        {
            if(drag is InputCharacterDraggingPlacementModel)
            {
                (drag as InputCharacterDraggingPlacementModel).OrthoSizeChanged();
            }
        }

        var cl = GetComponent<CameraControll>();

        StaticRunChilds<UniversalSelectorBase>(cl.GetCamera().transform, 
            (cc) => cc.OrthoSizeChanged());

        cl.RefreshContinuesPhysics();
    }
}
