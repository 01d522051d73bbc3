/*
 * A mount that plays a two-state animation forward when a character mounts and backward when it
 * leaves, with particles and a sound. PostLoad sets the animation straight to the mounted state
 * with no effects.
 */
using UnityEngine;

public class AnimOnArmsUpMount : ArmsUpMount
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Anim;

    [SerializeField]
    protected ParticleSystem m_AnimParticles;

    [SerializeField]
    protected SoundType m_AnimSound;
    

	public override void OnMounted(CharacterTrigger t)
	{
		base.OnMounted(t);
        ToggleAnim(true, false);
	}

	public override void OnUnMounted(CharacterTrigger ct)
	{
		base.OnUnMounted(ct);
        ToggleAnim(false, false);
	}

    public void ToggleAnim(bool direction, bool fast)
    {
        m_Anim.Play(direction, fast);

        // Fast plays skip the particles and the sound.
        if (fast) return;

        if (m_AnimParticles != null)
        {
            m_AnimParticles.Play();
        }

        SoundManager.Instance.CreateAudio(m_AnimSound, 0, false, transform);
    }

    public override void PostLoad()
    {
        m_Anim.Play(IsMounted(), true);
    }
}
