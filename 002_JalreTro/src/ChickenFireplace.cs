/*
 * Fireplace with a baking sound loop and particles that start at fire level 3 and stop at level 1.
 * Level 2 leaves them as they were, and levels outside 1..3 are ignored.
 */
using UnityEngine;

public class ChickenFireplace : Fireplace
{
    [SerializeField]
    protected ParticleSystem m_Particles;

    private AudioElement m_BakeAudio;

    protected override void Init()
    {
        // The loop is created before base.Init runs, so it already exists during base
        // initialisation.
        m_BakeAudio = SoundManager.Instance.CreateAudioLoop(CastleSounds.Floor2.BakingLoop, transform, true, new PauseStopTime(1.5f));
        base.Init();
    }

    protected override void ChangeFireLevel(int level)
    {
        base.ChangeFireLevel(level);
        if(level < 1 || level > 3)
        {
            return;
        }
        if(level > 2)
        {
            m_BakeAudio.Pause(false);
            m_Particles.EnableEmission(true);
        }

        if (level < 2)
        {
            m_BakeAudio.Pause(true);
            m_Particles.EnableEmission(false);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        m_BakeAudio.Pause(true);
    }
}
