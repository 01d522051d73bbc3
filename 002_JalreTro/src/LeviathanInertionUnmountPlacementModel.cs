/*
 * On a forced unmount, objects that must fly switch to the Gravity coast; others unmount the
 * standard way.
 */
using UnityEngine;

public class LeviathanInertionUnmountPlacementModel : StandardForcedUnmountPlacementModel
{
    public override void Construct()
    {
        if (((LeviathanInertionBehaviourModel)m_Parent).MustFly())
        {
            m_Parent.CreatePlacementModel("Gravity", string.Empty);
        }
        else
        {
            base.Construct();
        }
    }
}
