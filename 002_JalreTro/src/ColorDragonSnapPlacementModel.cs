/*
 * Snap model that keeps the dragon in ColorDragonLogic's snapped set while it is active. It
 * registers before base construction and unregisters before base destruction.
 */
using UnityEngine;
public class ColorDragonSnapPlacementModel : CharacterSnapPlacementModel
{
    public override void Construct()
    {
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterSnapped(m_Parent);
        }
        base.Construct();
    }
    public override void Destruct()
    {
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterSnapped(m_Parent);
        }
        base.Destruct();
    }
}
