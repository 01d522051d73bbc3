/*
 * Base of the small tween components. A tween moves one value from its start to its end over
 * duration seconds, after waiting delay seconds, eased by method. It runs while the component is
 * enabled: Play(true) runs it forward from where it stands and Play(false) backward, and Reset
 * puts the value back at the start of the current direction. On reaching the end it disables
 * itself and calls onFinished once. Begin adds or reuses the component on an object and restarts
 * it forward with a fresh setup.
 */
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }

    public delegate void OnFinished();

    public delegate void OnUpdate();

    public Method method = Method.Linear;
    public float duration = 1f;
    /// <summary>
    /// Waited out each time the tween starts after Begin, Reset or finishing.
    /// </summary>
    public float delay;
    public OnFinished onFinished;
    /// <summary>
    /// Called after every step, once the new value is applied.
    /// </summary>
    public OnUpdate m_UpdateDelegate;

    /// <summary>
    /// Progress from 0 (start) to 1 (end), before easing.
    /// </summary>
    protected float m_Factor;
    protected int m_Direction = 1;
    protected bool m_Started;
    protected float m_DelayLeft;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();

        if (tween == null)
        {
            tween = go.AddComponent<T>();
        }

        tween.duration = duration;
        tween.delay = 0;
        tween.method = Method.Linear;
        tween.onFinished = null;
        tween.m_UpdateDelegate = null;
        tween.m_Factor = 0;
        tween.m_Direction = 1;
        tween.m_Started = false;
        tween.enabled = true;

        return tween;
    }

    /// <summary>
    /// Keeps the progress, so reversing midway runs back from the current value.
    /// </summary>
    public void Play(bool forward)
    {
        m_Direction = forward ? 1 : -1;
        enabled = true;
    }

    public void Reset()
    {
        m_Started = false;
        m_Factor = m_Direction > 0 ? 0 : 1;
        Apply(Ease(m_Factor));
    }

    protected void Update()
    {
        if (!m_Started)
        {
            m_Started = true;
            m_DelayLeft = delay;
        }

        if (m_DelayLeft > 0)
        {
            m_DelayLeft -= Time.deltaTime;
            return;
        }

        // A zero duration jumps to the end at once.
        float step = duration > 0 ? Time.deltaTime / duration : 1f;
        m_Factor = Mathf.Clamp01(m_Factor + m_Direction * step);

        Apply(Ease(m_Factor));

        if (m_UpdateDelegate != null)
        {
            m_UpdateDelegate();
        }

        // Disabled before the callback, so the callback may start the tween again.
        if (m_Factor == (m_Direction > 0 ? 1f : 0f))
        {
            m_Started = false;
            enabled = false;

            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    /// <summary>
    /// Maps progress to the eased fraction; every method keeps 0 at 0 and 1 at 1.
    /// </summary>
    protected float Ease(float t)
    {
        switch (method)
        {
            case Method.EaseIn:
                return t * t;
            case Method.EaseOut:
                return t * (2f - t);
            case Method.EaseInOut:
                return t * t * (3f - 2f * t);
            default:
                return t;
        }
    }

    /// <summary>
    /// Sets the tweened value for the eased fraction t, 0 giving the start and 1 the end.
    /// </summary>
    protected abstract void Apply(float t);
}
