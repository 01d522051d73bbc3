/*
 * Tweens a GameObject's position, local rotation and local scale toward targets over given times,
 * driven from LateUpdate. Begin fetches or adds the single component on an object, the fluent
 * setters record targets and options, and Go arms it. Settings stay on the component until Stop
 * resets them. Each frame waits out frame and time delays, captures the start pose on the first
 * live frame, advances each enabled channel and calls the update callback. Once every channel
 * finishes, it stops itself and then calls the finish callback.
 */
using UnityEngine;


public class TweenAdaptive : AdvancedMonoBehaviour
{
    /// <summary>
    /// Seconds a channel takes when its setter gets no time.
    /// </summary>
    public const float DefaultTime = 0.3f;

    /// <summary>
    /// Sets how fast the remaining position or scale time runs down; values below 1 keep the
    /// per-frame fraction smaller, which gives an ease-out.
    /// </summary>
    protected float m_SmoothOut = 1;
    /// <summary>
    /// Ease-in factor in 0 to 1; position and scale steps are multiplied by its square, and
    /// SmoothIn restarts it from 0.
    /// </summary>
    protected float m_SmoothMul = 1;
    /// <summary>
    /// Multiplier on the position time step; each frame it grows by m_ToPositionVel per second,
    /// which accelerates the move.
    /// </summary>
    protected float m_ToPositionMul = 1;

    protected float m_Delay;
    protected float m_DelayFrames;
    protected float m_SmoothIn;

    /// <summary>
    /// Last recorded world or game position, restored before each local move while adaptivity is
    /// on.
    /// </summary>
    protected Vector3 m_Position;
    /// <summary>
    /// Last world euler angles, reapplied before each rotation step.
    /// </summary>
    protected Vector3 m_Rotation;
    protected Vector3 m_Scale;

    protected float m_ToPositionTime;
    protected bool m_ToPositionEnabled;
    protected Vector3 m_ToPosition;
    protected bool m_ToPositionLocal;
    protected float m_ToPositionVel;
    /// <summary>
    /// When set, positions are read and written through GetGamePosition and SetGamePosition instead
    /// of transform.position.
    /// </summary>
    protected PositionBase m_PositionBase;
    protected bool m_PositionAdaptivity = true;

    protected float m_ToRotationTime;
    protected bool m_ToRotationEnabled;
    protected Vector3 m_ToRotation;
    protected bool m_ValidateRotation = true;

    protected float m_ToScaleTime;
    protected bool m_ToScaleEnabled;
    protected Vector3 m_ToScale;

    protected NoArgumentDelegate m_FinishMethod;
    protected NoArgumentDelegate m_StartMethod;
    protected NoArgumentDelegate m_UpdateMethod;

    protected bool m_FirstFrame = false;
    protected bool m_FastFlips;

    public static TweenAdaptive Begin(Transform go)
    {
        return Begin(go.gameObject);
    }

    /// <summary>
    /// Reuses an existing TweenAdaptive on the object, so options left by an earlier chain remain
    /// unless that chain was stopped.
    /// </summary>
    public static TweenAdaptive Begin(GameObject go)
    {
        TweenAdaptive result = go.GetComponent<TweenAdaptive>();

        if (result == null)
        {
            result = go.AddComponent<TweenAdaptive>();
        }

        return result;
    }

    public TweenAdaptive Delay(float d)
    {
        m_Delay = d;

        return this;
    }

    /// <summary>
    /// Counted down by one per LateUpdate, before the seconds delay starts counting.
    /// </summary>
    public TweenAdaptive DelayFrames(float d)
    {
        m_DelayFrames = d;

        return this;
    }

    public TweenAdaptive FinishMethod(NoArgumentDelegate d)
    {
        m_FinishMethod = d;

        return this;
    }

    public TweenAdaptive StartMethod(NoArgumentDelegate d)
    {
        m_StartMethod = d;

        return this;
    }

    public TweenAdaptive UpdateMethod(NoArgumentDelegate d)
    {
        m_UpdateMethod = d;

        return this;
    }

    public TweenAdaptive LocalPosition(Vector3 position, float time = DefaultTime)
    {
        m_ToPositionEnabled = true;
        m_ToPosition = position;
        m_ToPositionTime = time;
        m_ToPositionLocal = true;

        return this;
    }

    /// <summary>
    /// With adaptivity off, a local move no longer restores the recorded world position, so
    /// movement of the parent carries the object along.
    /// </summary>
    public TweenAdaptive DontUseAdaptivity()
    {
        m_PositionAdaptivity = false;

        return this;
    }

    public TweenAdaptive Position(Vector3 position, float time, PositionBase b)
    {
        m_ToPositionEnabled = true;
        m_ToPosition = position;
        m_ToPositionTime = time;
        m_ToPositionLocal = false;
        m_PositionBase = b;

        return this;
    }

    public Vector3 GetTargetPosition()
    {
        return m_ToPosition;
    }

    public TweenAdaptive SmoothOut(float f)
    {
        m_SmoothOut = f;

        return this;
    }

    /// <summary>
    /// The ease-in climbs by f * 0.1 per second, so f = 10 reaches full speed after one second.
    /// </summary>
    public TweenAdaptive SmoothIn(float f)
    {
        m_SmoothIn = f;
        m_SmoothMul = 0;

        return this;
    }

    /// <summary>
    /// With vel = 2, the step multiplier starts at 1 and gains 2 per second, so it is 3 after one
    /// second.
    /// </summary>
    public TweenAdaptive PositionVelocity(float vel)
    {
        m_ToPositionVel = vel;

        return this;
    }

    public TweenAdaptive LocalRotation(Vector3 rotation, float time = DefaultTime)
    {
        m_ToRotationEnabled = true;
        m_ToRotation = rotation;
        m_ToRotationTime = time;

        return this;
    }

    /// <summary>
    /// Leaves angles unwrapped in GetAngleDifference instead of mapping them into 0 to 360.
    /// </summary>
    public TweenAdaptive NoValidateRotation()
    {
        m_ValidateRotation = false;

        return this;
    }

    public TweenAdaptive LocalScale(Vector3 scale, float time = DefaultTime, bool fastFlips = true)
    {
        m_ToScaleEnabled = true;
        m_ToScale = scale;
        m_ToScaleTime = time;
        m_FastFlips = fastFlips;

        return this;
    }

    /// <summary>
    /// The start pose is captured on the first LateUpdate that gets past both delays.
    /// </summary>
    public TweenAdaptive Go()
    {
        enabled = true;
        m_FirstFrame = true;

        return this;
    }

    /// <summary>
    /// Clears targets, callbacks and options back to defaults, then disables the component so
    /// LateUpdate stops running.
    /// </summary>
    public TweenAdaptive Stop()
    {
        Reset();
        enabled = false;

        return this;
    }

    protected void LateUpdate()
    {
        // The ease-in keeps ramping while delays are still counting down.
        if (m_SmoothMul < 1)
        {
            m_SmoothMul = Mathf.Clamp(m_SmoothMul + (Time.deltaTime * m_SmoothIn * 0.1f), 0, 1);
        }

        // The frame delay is waited out first, then the seconds delay.
        if (m_DelayFrames > 0)
        {
            m_DelayFrames--;
            return;
        }

        if (m_Delay > 0)
        {
            m_Delay -= Time.deltaTime;
            return;
        }

        if (m_FirstFrame)
        {
            if (m_StartMethod != null)
            {
                m_StartMethod();
            }

            m_FirstFrame = false;

            if (m_ToScaleEnabled)
            {
                var scale = transform.localScale;
                
                // Any axis whose sign differs from the target is mirrored at once, so the scale
                // never passes through zero; for example, current x of -1 toward a target of 2
                // starts from 1.
                if (scale.x < 0 && m_ToScale.x > 0 || scale.x > 0 && m_ToScale.x < 0)
                {
                    scale.x = -scale.x;
                }

                if (scale.y < 0 && m_ToScale.y > 0 || scale.y > 0 && m_ToScale.y < 0)
                {
                    scale.y = -scale.y;
                }

                if (scale.z < 0 && m_ToScale.z > 0 || scale.z > 0 && m_ToScale.z < 0)
                {
                    scale.z = -scale.z;
                }

                transform.localScale = scale;
            }

            // Records the start pose that later position and rotation steps restore from.
            if (m_PositionBase != null)
            {
                m_Position = m_PositionBase.GetGamePosition();
            }
            else
            {
                m_Position = transform.position;
            }

            m_Rotation = transform.eulerAngles;
        }

        if (m_ToPositionEnabled)
        {
            // The step uses the multiplier from before this frame's acceleration.
            var delta = Time.deltaTime * m_ToPositionMul;

            m_ToPositionMul += m_ToPositionVel * Time.deltaTime;

            if (m_ToPositionLocal)
            {
                // Restoring the recorded position first cancels any motion inherited from the
                // parent since the last frame, so only the tween moves the object.
                if (m_PositionAdaptivity)
                {
                    if (m_PositionBase != null)
                    {
                        m_PositionBase.SetGamePosition(m_Position);
                    }
                    else
                    {
                        transform.position = m_Position;
                    }
                }

                var localPosition = transform.localPosition;

                var finishedPosition = Move(ref localPosition, m_ToPosition, ref m_ToPositionTime, delta);

                transform.localPosition = localPosition;

                // Re-records the resulting position so the next frame restores from here.
                if (m_PositionBase != null)
                {
                    m_Position = m_PositionBase.GetGamePosition();
                }
                else
                {
                    m_Position = transform.position;
                }

                if (finishedPosition)
                {
                    m_ToPositionEnabled = false;
                }
            }
            else
            {
                var positionToMove = m_PositionBase != null ? m_PositionBase.GetGamePosition() : transform.position;

                var finishedPosition = Move(ref positionToMove, m_ToPosition, ref m_ToPositionTime, delta);

                if (m_PositionBase != null)
                {
                    m_PositionBase.SetGamePosition(positionToMove);
                }
                else
                {
                    transform.position = positionToMove;
                }

                if (finishedPosition)
                {
                    m_ToPositionEnabled = false;
                }
            }
        }

        if (m_ToRotationEnabled)
        {
            // Reapplying the stored world angles cancels parent rotation since the last frame
            // before the local step.
            transform.eulerAngles = m_Rotation;

            var angles = transform.localEulerAngles;

            // Each local angle is re-expressed within 180 degrees of its target so the turn takes
            // the short way. For example, current 350 and target 10 give a difference of 20, so
            // the axis starts at -10 and rises to 10.
            angles.x = m_ToRotation.x - GetAngleDifference(angles.x, m_ToRotation.x);
            angles.y = m_ToRotation.y - GetAngleDifference(angles.y, m_ToRotation.y);
            angles.z = m_ToRotation.z - GetAngleDifference(angles.z, m_ToRotation.z);

            // The three axes share one remaining time, and the channel ends only when every axis
            // reports done.
            float timeX = m_ToRotationTime, timeY = m_ToRotationTime, timeZ = m_ToRotationTime;
            bool a = MoveFloat(ref angles.x, m_ToRotation.x, ref timeX);
            bool b = MoveFloat(ref angles.y, m_ToRotation.y, ref timeY);
            bool c = MoveFloat(ref angles.z, m_ToRotation.z, ref timeZ);
            m_ToRotationTime = Mathf.Min(timeX, timeY, timeZ);

            transform.localEulerAngles = angles;
            m_Rotation = transform.eulerAngles;

            if (a && b && c)
            {
                m_ToRotationEnabled = false;
            }
        }

        if (m_ToScaleEnabled)
        {
            var scale = transform.localScale;

            var finishedScale = Move(ref scale, m_ToScale, ref m_ToScaleTime, Time.deltaTime);

            transform.localScale = scale;

            if (finishedScale)
            {
                m_ToScaleEnabled = false;
            }
        }

        if (m_UpdateMethod != null)
        {
            m_UpdateMethod();
        }

        // The finish callback is copied first because Stop clears it. Calling it after Stop lets
        // it begin a new tween on this same component without that tween being wiped.
        if (!m_ToPositionEnabled && !m_ToRotationEnabled && !m_ToScaleEnabled)
        {
            var finishMethod = m_FinishMethod;

            Stop();

            if (finishMethod != null)
            {
                finishMethod();
            }
        }
    }

    /// <summary>
    /// Moves cur by the fraction delta / timeLeft of the remaining distance, scaled by the ease-in
    /// squared. With both smoothing factors at 1, the ratio of distance left to time left stays
    /// constant, so the motion is linear. For example, 0.5 s left and a 0.02 s frame move 4
    /// percent, and the last frame moves the whole rest. It snaps and reports done once time is
    /// nearly zero or the gap is under 0.003.
    /// </summary>
    protected bool Move(ref Vector3 cur, Vector3 target, ref float timeLeft, float delta)
    {
        if (timeLeft <= 0.0001f || Vector3.Distance(cur, target) < 0.003f)
        {
            cur = target;
            timeLeft = 0;

            return true;
        }

        var diff = target - cur;

        var animationDelta = Mathf.Min(delta / timeLeft, 1f);

        cur += animationDelta * diff * m_SmoothMul * m_SmoothMul;

        // Time left runs down more slowly under ease-out or ease-in, and always drops by at least
        // 0.0001.
        delta = Mathf.Max(delta * m_SmoothOut * m_SmoothMul, 0.0001f) ;

        timeLeft -= delta;

        return false;
    }

    /// <summary>
    /// Same linear step as Move for a single float, without smoothing, snapping when time is nearly
    /// zero or the gap is under 0.0001.
    /// </summary>
    protected bool MoveFloat(ref float cur, float target, ref float timeLeft)
    {
        if (timeLeft <= 0.0001f || (Mathf.Abs(cur - target) < 0.0001f))
        {
            cur = target;

            return true;
        }

        var delta = Time.deltaTime;

        var diff = target - cur;

        var animationDelta = Mathf.Min(delta / timeLeft, 1f);

        cur += animationDelta * diff;

        timeLeft -= delta;

        return false;
    }

    /// <summary>
    /// When validation is on, angles are wrapped into 0 to 360: -30 becomes 330 and 400 becomes 40.
    /// </summary>
    protected float ValidateAngle(float angle)
    {
        if (m_ValidateRotation)
        {
            if (angle < 0)
            {
                angle = angle % 360f + 360;
            }
            else if (angle > 360)
            {
                angle = angle % 360f;
            }
        }

        return angle;
    }

    /// <summary>
    /// Signed shortest turn from cur to target, in -180 to 180; for example, cur 10 and target 300
    /// give 290, which reduces to -70.
    /// </summary>
    public float GetAngleDifference(float cur, float target)
    {
        cur = ValidateAngle(cur);
        target = ValidateAngle(target);

        var result = 0f;

        if (cur <= target)
        {
            result = target - cur;

            if (result > 180)
            {
                result -= 360;
            }
        }
        else
        {
            result = target - cur;

            if (result < -180)
            {
                result += 360;
            }
        }

        return result;
    }

    /// <summary>
    /// Defaults after a Stop: adaptivity and angle wrapping on, and no acceleration, delays,
    /// smoothing, position base or callbacks.
    /// </summary>
    protected void Reset()
    {
        m_ValidateRotation = true;

        m_ToPositionMul = 1;
        m_ToPositionVel = 0;

        m_ToPositionEnabled = m_ToRotationEnabled = m_ToScaleEnabled = false;

        m_PositionBase = null;
        m_UpdateMethod = null;
        m_FinishMethod = null;
        m_StartMethod = null;

        m_PositionAdaptivity = true;

        m_Delay = 0;
        m_DelayFrames = 0;
        m_SmoothOut = 1;
        m_SmoothIn = 0;
        m_SmoothMul = 1;
    }
}
