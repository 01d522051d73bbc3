/*
 * Removes this component once its fixed-step count drops below zero, so SetFrameCount(n) keeps it
 * for n + 1 steps.
 */
using UnityEngine;
using System;

using Object = UnityEngine.Object;

public class TimedVibrateEntity : VibrateEntity
{
    private int m_Frames;

    public void SetFrameCount(int frame)
    {
        m_Frames = frame;
    }

    private void FixedUpdate()
    {
        m_Frames--;
        if (m_Frames < 0)
        {
            Destroy(this);
        }
    }
}
