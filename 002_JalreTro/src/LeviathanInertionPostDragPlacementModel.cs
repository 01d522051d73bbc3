/*
 * After a drag, objects that must fly switch to the Gravity coast; others fall with standard
 * gravity.
 */
using UnityEngine;

public class LeviathanInertionPostDragPlacementModel : StandardGravityPlacementModel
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
