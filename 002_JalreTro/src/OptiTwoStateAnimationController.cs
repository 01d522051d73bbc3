/*
 * Moves the default clip of an Animation between its start pose and its end pose, either over time
 * or at once. In the timed case, TimeMethod steps the clip time by hand each frame, fires the clip
 * events it passes and reports progress from 0 to 1 to the process delegate. At the end it
 * disables the Animation and calls the end delegate. The silent case jumps to the target pose and
 * keeps it for one frame. OnEnable re-applies the last requested state at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptiTwoStateAnimationController : OptiAnimationBase {

    [SerializeField]
    protected Animation m_Animation;
    protected float m_Time;
    /// <summary>
    /// +1 forward and -1 backward; set only by timed plays, so IsForwardDirection reflects the last
    /// animated request.
    /// </summary>
    protected float m_Direction;
    /// <summary>
    /// Last requested state, true meaning the end pose.
    /// </summary>
    protected bool m_MentDirection;
    protected OptiTwoStateAnimationDelegate m_Method;
    protected OptiTwoStateAnimationProcessDelegate m_PMethod;
    protected float m_Speed = 1.0f;

    /// <summary>
    /// Speed 0 stops Unity from advancing the clip, so only this component sets its time.
    /// </summary>
    public override void Start() {
        var name = m_Animation.clip.name;
        m_Animation[name].speed = 0;
    }
    protected override void OnEnable() {
        Play(m_MentDirection, true);
    }
    public bool IsForwardDirection() {
        return m_Direction > 0;
    }
    public void Play(bool p, bool silent = false) {
        // Ignored when p matches the last request, unless silent forces a jump.
        if (m_MentDirection != p | silent) {
            m_Animation.enabled = true;
            StopAllCoroutines();

            var name = m_Animation.clip.name;

            m_Animation[name].speed = 0;

            if (!silent) {
                // The clip continues from its current time, so reversing midway plays back from
                // that point.
                m_Direction = p ? 1 : -1;
                StartCoroutine(TimeMethod());
            } else {
                // Just short of the length; for example, 0.999 of a 2 s clip is 1.998 s.
                m_Animation[name].time = p ? m_Animation[name].length * 0.999f : 0;
                float v = p ? 1 : 0;
                if (m_PMethod != null)
                    m_PMethod(v);
                // Coroutines cannot start on inactive objects, so the delayed progress report and
                // the disable are skipped then.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(RefreshProcessMethod(v, true));
                if (gameObject.activeInHierarchy)
                    StartCoroutine(StopAnimation());
                
            }

            m_MentDirection = p;
        }
    }
    public void SetAnimationEndMethod(OptiTwoStateAnimationDelegate d) {
        m_Method = d;
    }
    public void SetAnimationProcessMethod(OptiTwoStateAnimationProcessDelegate d) {
        m_PMethod = d;
    }
    public IEnumerator TimeMethod() {
        while (true) {
            var name = m_Animation.clip.name;
            // The end point is 0.9999 of the clip length, and progress is t / l.
            float l = ((m_Animation[name]).length) * 0.9999f;
            float t = m_Animation[name].time;
            var lastT = t;
            // For example, at 60 fps with speed 2 going backward, t falls by about 0.033 each
            // frame.
            t += Time.deltaTime * m_Direction * m_Speed;
            // The overshoot is checked before clamping, so the loop ends on the frame that reaches
            // either end, after writing the clamped time.
            bool e = t < 0 | t > l;
            t = Mathf.Clamp(t, 0, l);
            m_Animation[name].time = t;
            foreach(var e1 in m_Animation[name].clip.events) {
                var min = Mathf.Min(lastT, t);
                var max = Mathf.Max(lastT, t);
                // An event fires when its time lies in (previous, current] in either direction, so
                // an event at exactly 0 never fires; it is sent to this object and its children
                // with the event's string parameter.
                if (e1.time > min && e1.time <= max) {
                    BroadcastMessage(e1.functionName, e1.stringParameter, SendMessageOptions.DontRequireReceiver);
                }
            }
            float v = t / l;
            if (m_PMethod != null)
                m_PMethod(v);
            // Progress is reported a second time at the end of each frame.
            StartCoroutine(RefreshProcessMethod(v, false));
            if (e) {
                break;
            }
            yield return null;
        }
        // Waits until the end of the frame before disabling, then calls the end delegate with the
        // last requested direction.
        yield return new WaitForEndOfFrame();
        m_Animation.enabled = false;
        if (m_Method != null)
            m_Method(m_MentDirection);
    }
    public IEnumerator StopAnimation() {
        yield return new WaitForEndOfFrame();
        m_Animation.enabled = false;
    }
    protected IEnumerator RefreshProcessMethod(float f, bool fast) {
        yield return new WaitForEndOfFrame();
        if (m_PMethod != null)
            m_PMethod(f);
    }
    public bool GetLastState() {
        return m_MentDirection;
    }
    /// <summary>
    /// Multiplies the time step in TimeMethod; silent plays ignore it.
    /// </summary>
    public void SetSpeed(float speed) {
        m_Speed = speed;
    }
}
