/*
 * Adds particles to one spot type. SetParticles enables or disables every child controller of type
 * T under the BubblesEffect. Each frame, ParticlesUpdate moves the emitter's shape next to a
 * random spot of m_ConcreteType that is on, and scales emission with the spot count.
 */
using UnityEngine;
using System.Collections.Generic;

public class DirtBodyEffect<T> : BodyEffect where T : ParticlesController
{
    protected PutosSpriteType m_ConcreteType;

    public DirtBodyEffect(PutosSpriteType t)
    {
        m_ConcreteType = t;
    }

    public override void SetParticles(bool e, BubblesEffect be)
    {
        base.SetParticles(e, be);

        be.RunChilds((T b) =>
        {
            b.Enable(e, false);
        });
    }

    public override void ParticlesUpdate(BubblesEffect be, Putos[] entities)
    {
        if (!m_ParticlesOn)
            return;

        be.RunChilds((T b) =>
        {
            List<Vector3> dirtEntitiesPositions = new List<Vector3>();
            foreach (Putos e in entities)
            {
                if (e.GetSpriteType() == m_ConcreteType)
                {
                    if (e.IsOn())
                        dirtEntitiesPositions.Add(e.transform.position);
                }
            }

            ParticleSystem ps = b.GetComponent<ParticleSystem>();
            if (dirtEntitiesPositions.Count > 0)
            {
                // z is pushed by -0.2, then a random xy direction of length 0.3 is added. If both
                // random components are 0, Normalize yields zero and the spot's own position is
                // used.
                Vector3 generatePos = dirtEntitiesPositions[Random.Range(0, dirtEntitiesPositions.Count)]+new Vector3(0,0,-0.2f);
                Vector3 delta = new Vector3(Random.Range(-1000, 1000) / 1000f, Random.Range(-1000, 1000) / 1000f, 0);
                delta.Normalize();
                delta = 0.3f * delta;
                generatePos = generatePos + delta;
                ParticleSystem.ShapeModule sm = ps.shape;
                sm.position = ps.transform.InverseTransformPoint(generatePos);
            }

            // The value passed is count*2: three spots give 6, and no spots give 0.
            ps.EmitionRateOverTime(dirtEntitiesPositions.Count * 2);
        });
    }
}
