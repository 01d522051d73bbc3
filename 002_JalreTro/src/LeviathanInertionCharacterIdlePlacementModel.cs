/*
 * Entering the idle state turns the air-fly decision on before the animation refresh. With the
 * eagle decision type, the central idle choice therefore becomes "Fly".
 */
using UnityEngine;

public class LeviathanInertionCharacterIdlePlacementModel : LeviathanInertionIdlePlacementModel
{
    public override void Construct()
    {
        base.Construct();

        m_Parent.Run<BehaviourDecisionBase>((b) => { b.Get<AirFlyDecisionType>().SetOn(true); });

        RefreshActionAnimation();
    }

    public override void RefreshActionAnimation()
    {
        string animation = GetTransform().GetComponent<BehaviourDecisionBase>().Get<CentralBehaviourDecisionTypeBase>().GetAnimationForIdle();
        Run<CharacterAnimator>((a) => { a.SetMainAnimation(animation); });
    }
}
