/*
 * Standard snap placement that also takes the character's default emotion from an EmotionHub
 * parent's m_Emotion.
 */
using UnityEngine;

public class CharacterSnapPlacementModel : StandardSnapPlacementModel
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
    }
}
