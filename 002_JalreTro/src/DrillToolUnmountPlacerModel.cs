/*
 * Forced unmount that switches to "DrillGravity" while a character is still snapped and otherwise
 * runs the standard unmount.
 */
using UnityEngine;

public class DrillToolUnmountPlacerModel : StandardForcedUnmountPlacementModel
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
