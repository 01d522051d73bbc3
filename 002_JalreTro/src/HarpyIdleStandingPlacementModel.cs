/*
 * Idle used for the flying "IdleGroundFly" case. It refreshes the body animation exactly as the
 * grounded idle does.
 */
using UnityEngine;


	
public class HarpyIdleStandingPlacementModel : CharacterIdleStandingPlacementModel
{
    public override void RefreshActionAnimation()
    {
        base.RefreshActionAnimation();
        var character = GetTransform().GetComponent<CharacterBase>();
        string anim = character.GetComponent<BehaviourDecisionBase>().Get<HarpyCentralBehaviourDecisionType>().GetBodyAnimationForIdle();
        Run<HarpyAnimator>(a => a.SetBodyAnimation(anim));
    }
}
