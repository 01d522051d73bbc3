/*
 * Flower that plays its grow clip and, when an idle clip is named, queues a cross-fade into it,
 * with optional particles and a grow sound.
 */
using UnityEngine;

public class GardenFlower : InteractableObject
{
    [SerializeField] protected Animation m_FlowerAnim;
    [SerializeField] protected ParticleSystem m_GrowParticles;
    [SerializeField] protected SoundType m_GrowSound;
    [SerializeField] protected string m_IdleAnimationName;

    public void FlowerGrow()
    {
        m_FlowerAnim.Play("MagicFlowerGrow");

        if(!string.IsNullOrEmpty(m_IdleAnimationName)) {
            m_FlowerAnim.CrossFadeQueued(m_IdleAnimationName);
        }

        if(m_GrowParticles != null) {
            m_GrowParticles.Play();
        }

        SoundManager.Instance.CreateAudio(m_GrowSound, 0.1f, false, this.transform);
    }

    public override void PostLoad()
    {
        // After loading, the idle clip plays directly, so the grow clip is not repeated.
        if (!string.IsNullOrEmpty(m_IdleAnimationName)) {
            m_FlowerAnim.Play(m_IdleAnimationName);
        }
    }
}
