/*
 * A tool dragged over lawn (mower, rake). It keeps the lawn bodies its own bodies touch; while
 * held, every pointer step asks EmitionStay whether to emit, which is so while on lawn, and Emit
 * switches the particles. Release and reset stop them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LawnMoverInteractionComponent : InteractableObject
{
    [SerializeField] protected ParticleSystem[] m_Particles = new ParticleSystem[0];

    protected HashSet<PhysicsBody> m_Lawns = new HashSet<PhysicsBody>();

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        if (m_Pressed)
            EmitionStay(m_Lawns.Count > 0);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        Emit(false);
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        if (p != null && p.GetBodyType() == PhysicsBodyType.Lawn)
            m_Lawns.Add(p);
    }

    public override void ColliderExits(PhysicsBody p)
    {
        m_Lawns.Remove(p);
    }

    protected virtual void EmitionStay(bool emit)
    {
        Emit(emit);
    }

    protected virtual void Emit(bool e)
    {
        EmitParticles(e);
    }

    protected void EmitParticles(bool e)
    {
        foreach (var p in m_Particles)
            p.EnableEmission(e);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Lawns.Clear();
        Emit(false);
    }
}
