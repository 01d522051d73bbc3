/*
 * Tweens the material colour of the first renderer on the object or below it from m_From to m_To.
 */
using UnityEngine;

public class TweenMaterialColor : UITweener
{
    public Color m_From;
    public Color m_To;

    /// <summary>
    /// Starts from the renderer's current colour and waits delay seconds first.
    /// </summary>
    public static TweenMaterialColor Begin(GameObject go, float duration, Color to, float delay)
    {
        TweenMaterialColor tween = Begin<TweenMaterialColor>(go, duration);
        Renderer r = go.GetComponentInChildren<Renderer>();
        tween.m_From = r != null ? r.material.color : to;
        tween.m_To = to;
        tween.delay = delay;

        return tween;
    }

    protected override void Apply(float t)
    {
        Renderer r = GetComponentInChildren<Renderer>();

        if (r != null)
        {
            r.material.color = Color.Lerp(m_From, m_To, t);
        }
    }
}
