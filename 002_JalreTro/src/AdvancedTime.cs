/*
 * Singleton frame clock: counts rendered frames, counts fixed steps only while the application has
 * focus, and each frame records how far the current time lies between fixed steps.
 */
using UnityEngine;

using System;

public class AdvancedTime : AdvancedMonoBehaviour
{
    public static AdvancedTime Instance;

    protected int m_Frame;
    protected int m_FixedFrame;
    protected float m_Prev;
    protected float m_Cur;

    protected void Awake()
    {
        InstanceStart( ref Instance );
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    protected void FixedUpdate()
    {
        if ( Application.isFocused )
        {
            m_FixedFrame++;
        }
    }

    protected void Update()
    {
        m_Frame++;
        // Fraction of a fixed step elapsed since the last one: with step 0.02, time 1.015 and
        // fixed time 1.01, cur is 0.25 and prev is 0.75.
        m_Cur = ( Time.time - Time.fixedTime ) / Time.fixedDeltaTime;
        m_Prev = 1.0f - m_Cur;
    }

    public int GetFrame()
    {
        return m_Frame;
    }

    public int GetFixedFrame()
    {
        return m_FixedFrame;
    }

    public float GetPrev()
    {
        return m_Prev;
    }

    public float GetCur()
    {
        return m_Cur;
    }

    public int GetTimeInt()
    {
        DateTime time = DateTime.Now;
        // Packs the local date into one number whose decimal digits read year, month, day, so a
        // later date always compares greater.
        return time.Year * 10000 + time.Month * 100 + time.Day;
    }
}
