/*
 * Turns an object's local Euler angles from m_From to m_To by plain interpolation of each angle,
 * so a difference of 720 degrees makes two full turns.
 */
using UnityEngine;

public class TweenRotationLinear : UITweener
{
    public Vector3 m_From;
    public Vector3 m_To;

    /// <summary>
    /// Starts from the current local angles.
    /// </summary>
    public static TweenRotationLinear Begin(GameObject go, float duration, Vector3 to)
    {
        TweenRotationLinear tween = Begin<TweenRotationLinear>(go, duration);
        tween.m_From = go.transform.localEulerAngles;
        tween.m_To = to;

        return tween;
    }

    protected override void Apply(float t)
    {
        transform.localEulerAngles = Vector3.Lerp(m_From, m_To, t);
    }
}
