/*
 * Clouds idle behind "IdleClouds" that lists the dragon as standing in ColorDragonLogic. It
 * registers after base construction and unregisters before base destruction.
 */
using UnityEngine;
public class ColorDragonIdleSandPlacementModel : CharacterIdleCloudsPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterStanding(m_Parent);
        }
    }
    public override void Destruct()
    {
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterStanding(m_Parent);
        }
        base.Destruct();
    }
}
