/*
 * While dragging, sets the harpy body to "Fly" or "Idle", following the snapped-fly flag.
 */
using UnityEngine;


public class HarpyCharacterDraggingPlacementModel : InputCharacterDraggingPlacementModel
{
    public override void RefreshActionAnimation()
    {
        base.RefreshActionAnimation();

        Run<BehaviourDecisionBase>(d =>
        {
            string anim = d.Get<HarpyCentralBehaviourDecisionType>().GetBodyAnimationForDrag();
            Run<HarpyAnimator>(c => c.SetBodyAnimation(anim));
        });
    }
}
