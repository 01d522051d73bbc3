/*
 * Starts the particle system at the given index, such as from an animation event; indexes beyond
 * the array are ignored.
 */
using UnityEngine;

public class ParticlePlayFromAnimation : MonoBehaviour
{
    [SerializeField] protected ParticleSystem[] m_Particles;

    public void PlayParticle(int nr)
    {
        if (nr >= m_Particles.Length)
        {
            return;
        }
        m_Particles[nr].Play();
    }
}
