/*
 * Grounded idle for the harpy that refreshes the body animation, choosing among "Fly", "Dancing"
 * or "Idle".
 */
using UnityEngine;


public class HarpyGroundIdleStandingPlacementModel : CharacterIdleStandingPlacementModel
{
    public override void RefreshActionAnimation()
    {
        base.RefreshActionAnimation();
        var character = GetTransform().GetComponent<CharacterBase>();
        string anim = character.GetComponent<BehaviourDecisionBase>().Get<HarpyCentralBehaviourDecisionType>().GetBodyAnimationForIdle();
        Run<HarpyAnimator>(a => a.SetBodyAnimation(anim));
    }
}
