/*
 * Moves a value toward a target at a constant rate, stored as integers so that 0..1 maps to
 * 0..m_Max. Set picks a new target, SetInitial jumps straight to it, and Move is called each frame
 * to step. Get returns the 0..1 value.
 */
using UnityEngine;

public class IntervalMover
{
    protected int m_Max;

    protected int m_Cur;
    protected int m_Target;

    protected float m_Time;

    protected bool m_Clamp;

    public IntervalMover(int max, float t, bool clamp)
    {
        m_Clamp = clamp;

        m_Cur = m_Target = m_Max = max;

        SetTime(t);
    }

    public void SetTime(float t)
    {
        m_Time = t;
    }

    public void SetInitial(float vf)
    {
        // Rounds to the nearest step. With max 100000, 0.25 becomes 25000.
        var v = (int)(vf * m_Max + 0.5f);

        if (m_Clamp)
        {
            v = Mathf.Clamp(v, 0, m_Max);
        }

        m_Cur = m_Target = v;
    }

    public void Set(float vf)
    {
        var v = (int)(vf * m_Max + 0.5f);

        if (m_Clamp)
        {
            v = Mathf.Clamp(v, 0, m_Max);
        }

        m_Target = v;
    }

    public bool Move(float delta)
    {
        if (m_Cur != m_Target)
        {
            // m_Time is the duration of a full 0 to 1 change. Max 100000, time 0.5 and delta 0.02
            // give a step of 4000, capped so it never passes the target.
            int move = (int)(m_Max * delta / m_Time);

            var leftDiff = m_Cur - m_Target;

            if (leftDiff < 0)
            {
                leftDiff = -leftDiff;
            }

            if (move > leftDiff)
            {
                move = leftDiff;
            }

            if (m_Cur > m_Target)
            {
                move = -move;
            }

            m_Cur += move;

            return true;
        }

        return false;
    }

    public float Get()
    {
        return m_Cur / (1.0f * m_Max);
    }

    public int GetInt()
    {
        return m_Cur;
    }

    public float GetTarget()
    {
        return m_Target;
    }
}
