/*
 * Pulses vibration: it stays registered with VibrateManager for 101 fixed steps, then unregistered
 * for 101, and repeats. Each counter fires when it drops below zero and is then reset to 100.
 */
using UnityEngine;
using System;

using Object = UnityEngine.Object;

public class LoopVibrateEntity : VibrateEntity
{
    private int m_VibrateFrame = 100;
    private int m_SilentFrame = 100;

    private bool m_IsOn = true;

    private void FixedUpdate()
    {
        if (m_IsOn)
        {
            m_VibrateFrame--;
            if (m_VibrateFrame < 0)
            {
                VibrateManager.Instance.Unregister(this);
                m_IsOn = false;

                m_VibrateFrame = 100;
            }
        }
        else
        {
            m_SilentFrame--;
            if (m_SilentFrame < 0)
            {
                VibrateManager.Instance.Register(this);
                m_IsOn = true;

                m_SilentFrame = 100;
            }
        }
    }
}
