/*
 * Times the open and close sequences that an enigma button triggers, and switches the physics
 * bodies under m_PhysicsTransforms. StartOpen marks the wait busy for m_BusyTimeDefaultOn seconds.
 * StartClose marks it busy and disables physics, then calls Finalized after m_WaitTimeTilAnimation
 * seconds. IsBusy reports both phases, so the button holds back state changes until they pass.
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
public class EnigmaButtonActionWait : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform[] m_PhysicsTransforms;
    [SerializeField]
    protected float m_BusyTimeDefaultOn = 1.5f;
    [SerializeField]
    protected float m_BusyTimeDefaultOff = 1.5f;
    [SerializeField]
    protected float m_WaitTimeTilAnimation = 0.5f;
    protected bool m_AnimationWaiting;
    protected float m_BusyTime;

    public virtual bool IsBusy()
    {
        return m_AnimationWaiting || m_BusyTime > Time.time;
    }

    protected virtual void Finalized()
    {
        if (m_AnimationWaiting)
        {
            // Turns the button off through Run once the close delay has passed. Clearing the flag
            // afterwards leaves IsBusy depending only on m_BusyTime.
            Run<EnigmaButton>(delegate (EnigmaButton b)
            {
                b.SetOn(false);
            });
            m_AnimationWaiting = false;
            EnablePhysics(false);
        }
    }

    public virtual void PostLoad(bool e)
    {
        EnablePhysics(e);
    }

    public void FinishOpen()
    {
        EnablePhysics(true);
    }

    public virtual void StartOpen()
    {
        m_BusyTime = Time.time + m_BusyTimeDefaultOn;
    }

    public virtual void StartClose()
    {
        m_AnimationWaiting = true;
        m_BusyTime = Time.time + m_BusyTimeDefaultOff;
        EnablePhysics(false);
        Invoke("Finalized", m_WaitTimeTilAnimation);
    }

    protected void OnDisable()
    {
        // Completes a pending close at once when disabled. Finalized does nothing if no close is
        // waiting.
        Finalized();
    }

    protected void EnablePhysics(bool e)
    {
        Transform[] physicsTransforms = m_PhysicsTransforms;
        foreach (Transform obj in physicsTransforms)
        {
            AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(obj, delegate (PhysicsBody b)
            {
                // Uses this component's hash code as the key, so the enable and disable requests
                // from this wait pair up.
                b.EnableBy(e, GetHashCode().ToString());
            });
            InputProcess.Instance.ForcedUpSoft(obj);
        }
    }
}
