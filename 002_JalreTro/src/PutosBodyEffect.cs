/*
 * Uses the same spot selection as DirtBodyEffect, but moves the particle system's whole transform
 * to the chosen spot instead of only its shape position. The emission rate also tracks how many
 * spots of m_ConcreteType are on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PutosBodyEffect<T> : BodyEffect where T : ParticlesController
{
    protected PutosSpriteType m_ConcreteType;

    public PutosBodyEffect(PutosSpriteType t)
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
                Vector3 generatePos = dirtEntitiesPositions[Random.Range(0, dirtEntitiesPositions.Count)];
                Vector3 delta = new Vector3(Random.Range(-1000, 1000) / 1000f, Random.Range(-1000, 1000) / 1000f, 0);
                delta.Normalize();
                delta = 0.3f*delta;
                // The offset is a random unit xy direction times 0.3, plus -0.2 in z. For example,
                // spot (1,2,0) with direction (0,1) gives (1, 2.3, -0.2).
                ps.transform.position = generatePos+delta+new Vector3(0,0,-0.2f);
            }

            // Emission is two per spot that is on, dropping to 0 when none remain.
            ps.EmitionRateOverTime(dirtEntitiesPositions.Count * 2);
        });
    }
}
