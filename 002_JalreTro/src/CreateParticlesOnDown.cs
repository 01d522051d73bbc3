/*
 * Starts a particle effect at a set transform while a touch is held. On release it stops the
 * effect and destroys it one second later.
 */
using UnityEngine;

public class CreateParticlesOnDown : InteractableObject
{
    [SerializeField]
    protected ParticleType m_ParticleType;

    [SerializeField]
    protected Transform m_ParticlePosition;

    protected GameObject m_Particle;

    protected override void Init()
    {
        base.Init();
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Particle = ParticleManager.CreateEffect(m_ParticleType, Vector3.zero, m_ParticlePosition);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        // This step needs the effect that ActionDown stored, so a release must follow a press.
        m_Particle.GetComponent<ParticleSystem>().Stop();
        Destroy(m_Particle, 1.0f);
    }
}
