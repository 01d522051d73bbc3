/*
 * Idle model after a mount or snap that keeps the dragon in ColorDragonLogic's snapped set while
 * it is active. It registers before base construction and unregisters before base destruction, and
 * skips both when no logic instance exists.
 */
using UnityEngine;
public class ColorDragonAfterMountOrSnapPlacementModel : CharacterIdleAfterMountOrSnapPlacementModel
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
