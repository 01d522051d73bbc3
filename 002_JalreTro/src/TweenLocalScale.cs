/*
 * Tweens an object's local scale from m_From to m_To.
 */
using UnityEngine;

public class TweenLocalScale : UITweener
{
    public Vector3 m_From;
    public Vector3 m_To;

    /// <summary>
    /// Starts from the current local scale.
    /// </summary>
    public static TweenLocalScale Begin(GameObject go, float duration, Vector3 to)
    {
        return Begin(go, duration, go.transform.localScale, to, 0, Method.Linear);
    }

    public static TweenLocalScale Begin(GameObject go, float duration, Vector3 from, Vector3 to, float delay, Method method)
    {
        TweenLocalScale tween = Begin<TweenLocalScale>(go, duration);
        tween.m_From = from;
        tween.m_To = to;
        tween.delay = delay;
        tween.method = method;

        return tween;
    }

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.Lerp(m_From, m_To, t);
    }
}
