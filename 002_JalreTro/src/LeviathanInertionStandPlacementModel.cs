/*
 * Registers the parent with the ColorDragonLogic singleton while this standing model is active,
 * and unregisters it on destruct. Both calls are skipped when no instance exists. Registering
 * follows base construction, and unregistering comes before base destruction.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class LeviathanInertionStandPlacementModel : CharacterIdleStandingPlacementModel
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
