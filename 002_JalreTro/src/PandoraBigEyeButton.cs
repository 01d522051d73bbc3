/*
 * An enigma button that drives a set of big eye controllers from its door animation. While the
 * button is on, the animation callback sets each controller to auto when progress first crosses
 * 0.8. Closing returns the controllers to start. Silent state changes set the controllers at once
 * without waiting for the animation.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class PandoraBigEyeButton : EnigmaButton
{
    [SerializeField]
    protected PandoraBigEyeController[] m_Controller;
    protected float m_PrevF;

    protected override void Init()
    {
        base.Init();
        m_Animation.SetAnimationProcessMethod(ProcessAnimation);
    }

    protected void ProcessAnimation(float f)
    {
        // Fires only on the crossing itself. With m_PrevF at 0.75 and f at 0.85 it triggers, but
        // later frames where both values exceed 0.8 do not.
        if (m_On && f > 0.8f && m_PrevF <= 0.8f)
        {
            PandoraBigEyeController[] controller = m_Controller;
            foreach (PandoraBigEyeController pandoraBigEyeController in controller)
            {
                pandoraBigEyeController.SetAuto();
            }
        }
        m_PrevF = f;
    }

    protected override void StartClose()
    {
        PandoraBigEyeController[] controller = m_Controller;
        foreach (PandoraBigEyeController pandoraBigEyeController in controller)
        {
            pandoraBigEyeController.SetStart();
        }
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);
        if (!silent)
        {
            return;
        }
        PandoraBigEyeController[] controller = m_Controller;
        foreach (PandoraBigEyeController pandoraBigEyeController in controller)
        {
            if (on)
            {
                pandoraBigEyeController.SetAuto();
            }
            else
            {
                pandoraBigEyeController.SetStart();
            }
        }
    }
}
