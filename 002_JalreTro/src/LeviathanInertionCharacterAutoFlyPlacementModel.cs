/*
 * After the base auto-fly setup, turns the air-fly decision on when parameters are present. It
 * then refreshes the animation so the new fly state is picked up.
 */
using UnityEngine;

public class LeviathanInertionCharacterAutoFlyPlacementModel : LeviathanInertionAutoFlyPlacementModel
{
    public override void Construct()
    {
        base.Construct();

        if (m_Parameters!=null)
        {
            m_Parent.Run<BehaviourDecisionBase>((b) => { b.Get<AirFlyDecisionType>().SetOn(true); });
        }

        RefreshActionAnimation();
    }


}
