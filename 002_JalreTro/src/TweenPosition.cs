/*
 * Tweens an object's position from m_From to m_To, in local coordinates unless m_Type says World.
 */
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 m_From;
    public Vector3 m_To;
    public TweenPositionType m_Type = TweenPositionType.Local;

    /// <summary>
    /// The target comes before the start: Begin(go, 1, target, go.transform.localPosition).
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 to, Vector3 from, OnFinished finished = null, Method method = Method.Linear, TweenPositionType type = TweenPositionType.Local)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.m_From = from;
        tween.m_To = to;
        tween.onFinished = finished;
        tween.method = method;
        tween.m_Type = type;

        return tween;
    }

    protected override void Apply(float t)
    {
        Vector3 p = Vector3.Lerp(m_From, m_To, t);

        if (m_Type == TweenPositionType.Local)
        {
            transform.localPosition = p;
        }
        else
        {
            transform.position = p;
        }
    }
}
