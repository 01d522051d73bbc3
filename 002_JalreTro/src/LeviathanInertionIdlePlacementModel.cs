/*
 * Floating idle: while it is active the creature is in fly mode and registered with
 * ColorDragonLogic as an auto flyer, and Destruct reverses both before the base teardown.
 */
using UnityEngine;

public class LeviathanInertionIdlePlacementModel : StandardIdleLeviathatingPlacementModel
{
    public override void Construct()
    {
        base.Construct();

        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
        }

        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(true);
    }

    public override void Destruct()
    {
        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(false);

        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }

        base.Destruct();
    }
}
