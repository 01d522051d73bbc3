/*
 * Idle placement that hands over to "DrillIdle" while a character is snapped and otherwise runs
 * the standard idle setup.
 */
using UnityEngine;

public class DrillToolIdleGroundPlacementModel : StandardIdlePlacementModel
{
    public override void Construct()
    {
        if (((DrillBehaviourModel)m_Parent).IsCharacterSnapped())
        {
            m_Parent.CreatePlacementModel("DrillIdle");
        }
        else
        {
            base.Construct();
        }
    }
}
