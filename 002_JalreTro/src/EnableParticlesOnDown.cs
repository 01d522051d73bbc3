/*
 * Emits particles only while the object is held. A press turns emission on, release turns it off,
 * and PostLoad starts it off.
 */
using UnityEngine;

public class EnableParticlesOnDown : InteractableObject
{
    [SerializeField]
    protected ParticleSystem m_Particles;

    protected override void Init()
    {
        base.Init();

        if( m_Particles == null)
        {
            // Falls back to a ParticleSystem on the same object when none is assigned.
            m_Particles = GetComponent<ParticleSystem>();
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_Particles.EnableEmission(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Particles.EnableEmission(false);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        m_Particles.EnableEmission(false);
    }
}
