/*
 * Turns an object's local rotation from the m_From to the m_To Euler angles along the shortest
 * arc.
 */
using UnityEngine;

public class TweenLocalRotation : UITweener
{
    public Vector3 m_From;
    public Vector3 m_To;

    /// <summary>
    /// Starts from the current local angles.
    /// </summary>
    public static TweenLocalRotation Begin(GameObject go, float duration, Vector3 to, OnFinished finished)
    {
        return Begin(go, duration, go.transform.localEulerAngles, to, finished);
    }

    public static TweenLocalRotation Begin(GameObject go, float duration, Vector3 from, Vector3 to, OnFinished finished)
    {
        TweenLocalRotation tween = Begin<TweenLocalRotation>(go, duration);
        tween.m_From = from;
        tween.m_To = to;
        tween.onFinished = finished;

        return tween;
    }

    protected override void Apply(float t)
    {
        transform.localRotation = Quaternion.Slerp(Quaternion.Euler(m_From), Quaternion.Euler(m_To), t);
    }
}
