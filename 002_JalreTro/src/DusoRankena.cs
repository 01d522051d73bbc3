/*
 * Toggles running water: on starts the water particles, a water collision body, a looping sound
 * and the wet state of every linked bathtub holder, and off reverses all of them.
 */
using UnityEngine;

public class DusoRankena : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected ParticleSystem m_Water;
    [SerializeField]
    protected PhysicsBody m_WaterCollBody;
    [SerializeField]
    protected SoundType m_OpenSoundType;
    [SerializeField]
    protected SoundType m_CloseSoundType;
    [SerializeField]
    protected SoundType m_LoopSoundType;
    [SerializeField]
    protected BathtubSH[] m_SnapperHolders;

    protected AudioElement m_Audio;

    // Behaviours

    protected override void Init()
    {
        base.Init();

        // The loop is created once here and afterwards only paused or resumed; SetOn and
        // ResetState reach it through ?. in case it was never created.
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_LoopSoundType.m_SoundEnum, this.transform);
    }

    // State Methods

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        foreach (var holder in m_SnapperHolders)
        {
            holder.SetWet(on);
        }

        // Silent changes skip the spin animation and the one-shot open or close sound, but still
        // update the water, collider and loop.
        if (!silent)
        {
            GetComponent<Animator>().SetTrigger("Spin");

            SoundManager.Instance.CreateAudio(m_On ? m_OpenSoundType.m_SoundEnum : m_CloseSoundType.m_SoundEnum, 0.0f, false, this.transform);
        }

        m_Audio?.Pause(!on);
        m_WaterCollBody.EnableBy(on, GetHashCode().ToString());
        m_Water.EnableEmission(on);
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Audio?.Pause(true);
    }
}
