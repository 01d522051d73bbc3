/*
 * Maps each expression to a mouse animation clip and makes the hole's mouse peek out for any
 * non-idle expression. It then plays the sound and schedules a return to default.
 */
using UnityEngine;

public class MouseEmotions : CharacterEmotions
{
    [SerializeField]
    protected MouseHole m_Hole;

    protected override float Play(ExpressionType type, bool loop, bool silent, float time = 1)
    {
        switch (type)
        {
            case ExpressionType.Neutral_NoSound:
            case ExpressionType.Default:
                m_Animation.CrossFade("MouseEmotionIdle", 0.3f);
                break;
            case ExpressionType.Open:
            case ExpressionType.Drink:
                m_Animation.CrossFade("MouseEmotionOpen", 0.3f);
                m_Hole.MousePeekOut(true, false);
                break;
            default:
                m_Animation.CrossFade("MouseEmotion", 0.3f);
                m_Hole.MousePeekOut(true, false);
                break;
        }

        // The length defaults to the given time and is replaced by the sound's length when a sound
        // longer than 0.001 s plays; for example, a 2.4 s clip returns 2.4.
        float length = time;

        if (!silent)
            this.Run((CharacterSound c) =>
            {
                c.StopAllSounds();

                float a = c.PlaySound(type, loop);

                if (a > 0.001f)
                {
                    length = a;
                }
            });

        // Looping and idle expressions are not reset.
        if (!loop && type != ExpressionType.Default && type != ExpressionType.Neutral_NoSound)
        {
            this.StartCoroutine(this.ResetExpressionToDefaultMethod(length));
        }

        return length;
    }
}
