/*
 * Puts a character into standing idle. Construct takes the default emotion from an EmotionHub
 * parent and tweens to unit scale and idle rotation. It then registers the character in the game,
 * turns on the central behaviour decision and plays that decision's idle animation. Destruct sets
 * a neutral silent emotion and turns the decision off.
 */
using UnityEngine;

public class CharacterIdleStandingPlacementModel : StandardIdlePlacementModel
{
    public override void Construct()
    {
        base.Construct();
        m_Parent.RunParent<EmotionHub>(
            delegate (EmotionHub eHub)
            {
                m_Parent.Run<CharacterEmotions>(
                    delegate (CharacterEmotions e) { e.SetDefaultEmotion(eHub.m_Emotion); });
            });
        var d = GetTransform().GetComponent<DynamicObject>();
        TweenAdaptive.Begin(GetTransform()).
            LocalScale(Vector3.one, 0.1f).
            LocalRotation(d.GetIdleRotation(), 0.1f).
            FinishMethod(AllTweensFinished).
            Go();
        var c = GetTransform().GetComponent<CharacterBase>();
        RegisterManager.Instance.GetComponent<InGameCharactersRegistrator>().Register(c);
        Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase decision) { decision.Get<CentralBehaviourDecisionTypeBase>().SetOn(true); });
        RefreshActionAnimation();
    }

    public override void Destruct()
    {
        base.Destruct();
        Run<CharacterEmotions>(
            delegate (CharacterEmotions e) { e.SetDefaultEmotion(ExpressionType.Neutral_NoSound); });
        var c = GetTransform().GetComponent<CharacterBase>();
        Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase d) { d.Get<CentralBehaviourDecisionTypeBase>().SetOn(false); });
    }

    public override void RefreshActionAnimation()
    {
        var ch = GetTransform().GetComponent<CharacterBase>();
        // The idle animation name comes from the central decision type, so other decision types
        // play other idles.
        string a = ch.GetComponent<BehaviourDecisionBase>().Get<CentralBehaviourDecisionTypeBase>().GetAnimationForIdle();
        Run<CharacterAnimator>( delegate(CharacterAnimator animator) { animator.SetMainAnimation(a); } );
    }
}
