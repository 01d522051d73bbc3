/*
 * Standing idle for a dragon that stays in the air (hovering or flying about): whatever the
 * decisions say, it plays "Fly".
 */
using UnityEngine;

public class DragonIdleStandingPlacementModel : CharacterIdleStandingPlacementModel
{
    public override void RefreshActionAnimation()
    {
        Run<CharacterAnimator>(a => a.SetMainAnimation("Fly"));
    }
}
