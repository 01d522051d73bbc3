/*
 * Tweens an object's local position from m_From to m_To.
 */
using UnityEngine;

/// <summary>
/// Begin gets the component through UITweener.Begin, which resets the timing and the callbacks,
/// then sets the endpoints, the finish callback and the easing; each step, Apply moves the object
/// between the endpoints.
/// </summary>
public class TweenLocalPosition : UITweener
{
    public Vector3 m_From;
    public Vector3 m_To;

    public static TweenLocalPosition Begin(GameObject go, float duration, Vector3 from, Vector3 to, OnFinished finished = null, Method method = Method.Linear)
    {
        TweenLocalPosition tween = Begin<TweenLocalPosition>(go, duration);
        tween.m_From = from;
        tween.m_To = to;
        tween.onFinished = finished;
        tween.method = method;

        return tween;
    }

    protected override void Apply(float t)
    {
        // The value of t is already eased, so with t = 0.5, m_From (0,0,0) and m_To (2,0,0) the
        // object sits at (1,0,0).
        transform.localPosition = Vector3.Lerp(m_From, m_To, t);
    }
}
