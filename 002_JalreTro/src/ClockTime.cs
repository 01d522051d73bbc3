/*
 * Shows the device's local time on the hour and minute hands. FixedUpdate checks the time every 30
 * fixed frames, moves the hands only when the minute changes, and asks ClockClick to chime on the
 * hour. RotateArrows spins the hands for show.
 */
using System;
using UnityEngine;

public class ClockTime : InteractableObject
{
    [SerializeField]
    protected Transform m_Hours;

    [SerializeField]
    protected Transform m_Minutes;

    [SerializeField]
    protected ClockClick m_Clock;

    protected int m_PrevMinutes;

    protected float m_RotationBusyTime;

    protected void FixedUpdate()
    {
        if (m_RotationBusyTime > 0f)
        {
            m_RotationBusyTime -= Time.fixedDeltaTime;
            return;
        }
        if (AdvancedTime.Instance.GetFixedFrame() % 30 == 0)
        {
            TimeSpan timeOfDay = DateTime.Now.TimeOfDay;
            int num = timeOfDay.Hours * 60 + timeOfDay.Minutes;
            if (m_PrevMinutes != num)
            {
                m_PrevMinutes = num;
                SetTime(timeOfDay.Hours, timeOfDay.Minutes);
                if (timeOfDay.Minutes == 0)
                {
                    m_Clock.HourDong();
                }
            }
        }
    }

    protected void SetTime(float h, float m)
    {
        // The hour hand includes the minute fraction. At 14:30, h = 14.5 gives -435°, the same as
        // 2.5 on a 12-hour face; 30 minutes gives -180°.
        h += m / 60f;
        m_Hours.localEulerAngles = new Vector3(0f, 0f, h * -360f / 12f);
        m_Minutes.localEulerAngles = new Vector3(0f, 0f, m * -360f / 60f);
    }

    public void RotateArrows()
    {
        // Stops the real-time updates in FixedUpdate for five seconds, so the spin is not
        // overwritten.
        m_RotationBusyTime = 5f;
        TimeSpan timeOfDay = DateTime.Now.TimeOfDay;
        SetTime(timeOfDay.Hours, timeOfDay.Minutes);
        Vector3 localEulerAngles = m_Hours.localEulerAngles;
        Vector3 localEulerAngles2 = m_Minutes.localEulerAngles;
        // From the current time's angles, the hour hand gains four full turns and the minute hand
        // loses three, so both end on the time shown.
        localEulerAngles.z += 1440f;
        localEulerAngles2.z -= 1080f;
        TweenRotationLinear.Begin(m_Hours.gameObject, 1.6f, localEulerAngles);
        TweenRotationLinear.Begin(m_Minutes.gameObject, 1.7f, localEulerAngles2);
    }

    public override void PostLoad()
    {
        m_RotationBusyTime = 0f;
        m_PrevMinutes = 0;
    }
}
