/*
 * Runs a snapper whose looping sound and particles play only while it sits on a Kaitlente that
 * reports hot. Refresh is checked on enable, snap and release, and whenever the burner changes its
 * flag. The sound loop is created once in Init and paused or resumed. The particles are created
 * when needed and destroyed when turned off.
 */
using UnityEngine;

public class SnapperHeating : Snapper
{
    [SerializeField] protected SoundType m_EffectSound;
    [SerializeField] protected ParticleType m_EffectParticles;
    [SerializeField] protected Transform m_ParticlePosition;

    protected AudioElement m_Audio;
    protected GameObject m_Particles;

    protected override void Init()
    {
        base.Init();
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_EffectSound.m_SoundEnum, transform);
    }

    protected void OnEnable()
    {
        Refresh();
    }

    public override void OnSnappedSilent(SnapperHolder snapperHolder)
    {
        base.OnSnappedSilent(snapperHolder);
        Refresh();
    }

    public override void OnReleased(SnapperHolder sh)
    {
        base.OnReleased(sh);
        Refresh();
    }

    public void Refresh()
    {
        var shh = m_SnapperHolderParent;
        // With no holder, or a holder that is not a Kaitlente, the effects are off.
        bool act = shh is Kaitlente && ((Kaitlente)shh).IsHot();
        EnableEffects(act);
    }

    public virtual void EnableEffects(bool value)
    {
        // Skips the sound when no audio element exists.
        m_Audio?.Pause(!value);
        EnableParticles(value);
    }

    protected virtual void EnableParticles(bool value)
    {
        if (value)
        {
            // Creates the effect only once and reuses it. Looping is forced on, so it keeps
            // playing while the pan stays hot.
            if (m_Particles == null)
                m_Particles = ParticleManager.CreateEffect(m_EffectParticles, Vector3.zero, m_ParticlePosition);
            ParticleSystem particleSystem = m_Particles.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule main = particleSystem.main;
            main.loop = true;
            particleSystem.Play();
        }
        else
        {
            // The effect is destroyed rather than stopped, so the next enable creates a new one.
            GameObjectHelper.SafeDestroyObject(m_Particles);
            m_Particles = null;
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        EnableEffects(false);
    }
}
