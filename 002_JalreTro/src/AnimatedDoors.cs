/*
 * Gates that open only when every listed snapper holder holds something: Refresh checks them all
 * and passes the result to SetOn. On top of the base gate, a non-silent state change plays the
 * continuous particles and puts the hidden objects into NoPhysics. When the animation finishes,
 * they settle to Normal when open or NoVisual when closed. A silent change jumps straight to
 * Normal or NoVisual.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatedDoors : DragonGates
{
    [SerializeField]
    protected List<ParticleSystem> m_ContinuesParticles;
    [SerializeField]
    protected List<SnapperHolder> m_SnapperHolders;
    [SerializeField]
    protected HideCandidates m_HiddenObjects;
    [SerializeField]
    protected List<PhysicsBody> m_OwnPhysicBodiesEnabledOnClose;

    protected override void OnEnable()
    {
        // Recomputes from the holders silently instead of reapplying the stored m_On as the base
        // class does.
        Refresh(true);
    }

    public override bool Refresh(bool silent)
    {
        var value = true;
        // With an empty list, value stays true and the gates open.
        foreach (var sh in m_SnapperHolders)
        {
            if (sh.GetAnySnappedSnapper() == null)
            {
                value = false;
            }
        }
        SetOn(value, silent);
        return value;
    }

    public override void SetOn(bool on, bool silent)
    {
        // Saved before base.SetOn overwrites m_On.
        var prev = m_On;

        base.SetOn(on, silent);

        if(!silent && prev!=on)
        {
            foreach (var part in m_ContinuesParticles)
            {
                part.Play();
            }
        }
        else
        {
            // Silent calls and calls that do not change the state stop the particles.
            foreach (var part in m_ContinuesParticles)
            {
                part.Stop();
            }
        }

        if(silent)
        {
            SetHideState(on ? HideState.Normal : HideState.NoVisual);
        }
        else
        {
            // By this point base.SetOn has already set m_On to on, so this compares the old state
            // with the new one.
            if(prev != m_On)
            {
                SetHideState(HideState.NoPhysics);
            }
        }
       
    }

    protected virtual void SetHideState(HideState state)
    {
        m_HiddenObjects?.SetState(state);

        foreach (var physicsBody in m_OwnPhysicBodiesEnabledOnClose)
        {
            // Only HideState.NoVisual enables these bodies; every other state disables them, keyed
            // by this object's hash.
            physicsBody.EnableBy(state == HideState.NoVisual, this.GetHashCode().ToString());
        }
    }

    protected override void AnimationFinished(bool on)
    {
        base.AnimationFinished(on);
        SetHideState(on ? HideState.Normal : HideState.NoVisual);

        foreach (var part in m_ContinuesParticles)
        {
            part.Stop();
        }
    }
}
