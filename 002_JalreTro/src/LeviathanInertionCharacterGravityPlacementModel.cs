/*
 * After the base gravity setup, asks the central decision type for its idle animation and sends
 * that name to every CharacterAnimator on the object.
 */
using UnityEngine;

public class LeviathanInertionCharacterGravityPlacementModel : LeviathanInertionGravityPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        RefreshActionAnimation();
    }

    public override void RefreshActionAnimation()
    {
        string animation = GetTransform().GetComponent<BehaviourDecisionBase>().Get<CentralBehaviourDecisionTypeBase>().GetAnimationForIdle();
        Run<CharacterAnimator>((a) => { a.SetMainAnimation(animation); });
    }
}
