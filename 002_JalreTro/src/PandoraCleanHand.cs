/*
 * Shows sparkles on the cleaning hand only while it is being dragged over something it can touch.
 * Each ActionStay measures how far the hand moved since the last call. If it moved enough, a
 * temporary simulation zone is added and the hand's physics body is tested against CleanHand
 * bodies, and then against Click bodies if none were found. Particle emission and the movement
 * passed to Drag both depend on whether anything was hit. Particles are switched off on load and
 * on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class PandoraCleanHand : LoopSoundWhileDragging
{
    [SerializeField]
    protected PhysicsBody m_PhysicsBody;
    [SerializeField]
    protected Transform m_SimulationZoneCenter;
    [SerializeField]
    protected ParticleSystem[] m_Particles;

    protected HashSet<Transform> m_Transforms = new HashSet<Transform>();

    public override void PostLoad()
    {
        base.PostLoad();
        EnableInteraction(false);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        EnableInteraction(false);
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        // Movement since the previous ActionStay, flattened to the XY plane.
        Vector3  pos = transform.position - m_LastPosition;
        pos.z = 0;

        // Moves of 0.05 units or less count as standing still; for example, a 0.03 move turns
        // sparkles off.
        if ( pos.magnitude > 0.05f)
        {
            // Refreshed before querying so the collision test uses the hand's current position.
            m_PhysicsBody.Refresh();

            int count = 0;
            if ( count == 0)
            {
                // The zone has radius 2 around m_SimulationZoneCenter and exists only for this
                // single query; it is removed straight after.
                PhysicsSimulationZone zone = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(m_SimulationZoneCenter.position, 2f, PhysicsBodyType.Others));
                HashSet<PhysicsBody> bodies = PhysicsBroadphase.Instance.GetCollisions(m_PhysicsBody, PhysicsBodyType.CleanHand);
                PhysicsBroadphase.Instance.RemoveSimulationZone(zone);
                count += bodies.Count;
            }

            // Click bodies are checked only when no CleanHand body was hit.
            if (count == 0)
            {
                PhysicsSimulationZone zone = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(m_SimulationZoneCenter.position, 2f, PhysicsBodyType.Others));
                HashSet<PhysicsBody> bodies = PhysicsBroadphase.Instance.GetCollisions(m_PhysicsBody, PhysicsBodyType.Click);
                PhysicsBroadphase.Instance.RemoveSimulationZone(zone);
                count += bodies.Count;
            }

            EnableInteraction(count > 0);

            // Drag gets the real movement only while touching something, and zero otherwise.
            Drag(count>0?pos:Vector3.zero);
        }
        else
        {
            EnableInteraction(false);
            Drag(Vector2.zero);
        }

        // Updated on every call, including still frames, so the next movement is measured from
        // this frame.
        m_LastPosition = transform.position;
    }

    protected void EnableInteraction(bool e)
    {
        foreach (ParticleSystem p in m_Particles)
        {
            p.EnableEmission(e);
        }
    }
}
