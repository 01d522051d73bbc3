/*
 * Drives a toggle button that plays a pitched note and shows glow, highlight and particles.
 * m_LastOn holds the state the player asked for, and m_On from the door base holds the applied
 * state. Without an action wait the two are synced at once. With one, FixedUpdate moves m_On
 * toward m_LastOn only while the wait is not busy, and starts its open or close sequence. PostLoad
 * rebuilds the wait, the request and the visuals from the saved m_On.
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
public class EnigmaButton : DoorsWithAnimation
{
    [SerializeField]
    protected float m_NotePitch = 1f;
    [SerializeField]
    protected MeshRenderer m_Glow;
    [SerializeField]
    protected ParticleSystem m_Particles;
    [SerializeField]
    protected SpriteRenderer m_Highlight;
    [SerializeField]
    protected EnigmaButtonActionWait m_ActionWait;
    [SerializeField]
    protected EnigmaButtonsManager m_Parent;
    /// <summary>
    /// Requested state. It may run ahead of m_On while an action wait is busy.
    /// </summary>
    protected bool m_LastOn;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_LastOn = !m_LastOn;
        SoundManager.Instance.CreateAudio(PandoraSounds.EnigmaKeyNote, 0f, false, base.transform, true, new AudioParameter[] { new AudioPitch(m_NotePitch) });
        Visualization(m_LastOn);
        if (m_ActionWait == null)
        {
            PassOnOff();
        }
        // Only a press that lights this button switches the others off, so pressing a lit button
        // just turns it off.
        if (m_LastOn)
        {
            m_Parent.CloseOtherButtons(this);
        }
    }

    public void TurnOff()
    {
        if (m_LastOn)
        {
            m_LastOn = false;
            Visualization(m_LastOn);
            if (m_ActionWait == null)
            {
                PassOnOff();
            }
        }
    }

    protected void FixedUpdate()
    {
        if (m_LastOn == m_On)
        {
            return;
        }
        if (!m_On)
        {
            // If the button is pressed on while the wait is busy, m_On stays false and this check
            // repeats every physics step until IsBusy returns false.
            if (!m_ActionWait.IsBusy())
            {
                SetOn(true, false);
                m_ActionWait.StartOpen();
            }
        }
        else if (!m_ActionWait.IsBusy())
        {
            m_ActionWait.StartClose();
            StartClose();
        }
    }

    protected void PassOnOff()
    {
        SetOn(!m_On, false);
    }

    protected virtual void StartClose()
    {
    }

    protected override void RefreshColliders()
    {
        base.RefreshColliders();
        // When the base refreshes colliders while the button is on, the action wait turns its
        // physics bodies back on.
        if (m_ActionWait != null && m_On)
        {
            m_ActionWait.FinishOpen();
        }
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);
    }

    protected void Visualization(bool on)
    {
        m_Highlight.gameObject.SetActive(on);
        m_Particles.Play();
        Extensions.EnableEmission(m_Particles, on);
        // Advances the particles five seconds at once, so the toggled emission shows immediately.
        m_Particles.Simulate(5f);
        m_Particles.Play();
        m_Glow.gameObject.SetActive(on);
    }

    public override void PostLoad()
    {
        base.PostLoad();
        if (m_ActionWait != null)
        {
            m_ActionWait.PostLoad(m_On);
        }
        m_LastOn = m_On;
        Visualization(m_On);
    }
}
