/*
 * Only sets the character's default emotion from an EmotionHub parent; no tween, registration or
 * animation change.
 */
using UnityEngine;

public class CharacterIdleAfterMountOrSnapPlacementModel : PlacementModelBase
{
    public override void Construct()
    {
        m_Parent.RunParent<EmotionHub>(
            delegate (EmotionHub eHub)
            {
                m_Parent.Run<CharacterEmotions>(
                    delegate (CharacterEmotions e) { e.SetDefaultEmotion(eHub.m_Emotion); });
            });
    }
}
