/*
 * Emits a burst from the particle system at the given index, with m_EmitCount at the same index
 * giving the count; an index past the list does nothing.
 */
using UnityEngine;

public class ParticleEmitFromAnimation : MonoBehaviour
{
    [SerializeField] protected ParticleSystem[] m_Particles;
    [SerializeField] protected int[] m_EmitCount;

    public void EmitParticle(int nr)
    {
        if(nr >= m_Particles.Length)
        {
            return;
        }
        m_Particles[nr].Emit(m_EmitCount[nr]);
    }
}
