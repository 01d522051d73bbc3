/*
 * Gravity placement that redirects to "DrillGravity" while a character is snapped and otherwise
 * falls with standard gravity.
 */
using UnityEngine;

public class DrillToolStandardGravityPlacementModel : StandardGravityPlacementModel
{
    public override void Construct()
    {
        if (((DrillBehaviourModel)m_Parent).IsCharacterSnapped())
        {
            m_Parent.CreatePlacementModel("DrillGravity");
        }
        else
        {
            base.Construct();
        }
    }
}
