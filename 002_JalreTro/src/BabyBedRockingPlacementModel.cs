/*
 * Once the post-drag fall's tweens finish, starts the bed rocking.
 */
using UnityEngine;


public class BabyBedRockingPlacementModel : StandardGravityPlacementModel
{
    protected override void AllTweensFinished()
    {
        base.AllTweensFinished();
        (m_Parent as BabyBedBehaviourModel).Rock();
    }
}
