/*
 * A tappable drill. Pressing plays the process animation and runs the engine loop with the smash
 * loop paused. Releasing returns to idle and pauses both loops when m_DrillCSH is empty; otherwise
 * it keeps the smash loop running. Animation key frames probe the Ground layer at the particle
 * point, and a hit emits 10 particles and a one-shot smash sound. The loop getters let the
 * character holder pause and resume these sounds.
 */
using UnityEngine;

public class GroundDrill : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;
    [SerializeField]
    protected ParticleSystem m_Particles;
    [SerializeField]
    protected SnapperHolder m_DrillCSH;

    private const string m_IdleAnimation = "GroundDrill_Idle";
    private const string m_ProcesseAnimation = "GroundDrill_Process";

    private AudioElement m_DrillEngine;
    private AudioElement m_DrillSmashLoop;

    protected override void Init()
    {
        base.Init();
        // Both loops are created once here, so the getters return null until Init has run.
        m_DrillEngine = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.AsphaltDrill, transform);
        m_DrillSmashLoop = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.AsphaltDrillSmashLoop, transform);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Animation.Play(m_ProcesseAnimation);
        m_DrillEngine?.Pause(false);
        m_DrillSmashLoop?.Pause(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        m_Animation.Play(m_IdleAnimation);
        // The engine was resumed on press, so with a held snapper it keeps running here and the
        // smash loop resumes too.
        if(m_DrillCSH.GetAnySnappedSnapper()==null)
        {
            m_DrillEngine?.Pause(true);
            m_DrillSmashLoop?.Pause(true);
        }
        else
        {
            m_DrillSmashLoop?.Pause(false);
        }
        base.ActionUp(mousePosition);
    }

    public override void AnimationKeyFrame(string key)
    {
        base.AnimationKeyFrame(key);
        var ground = LayerMask.GetMask("Ground");
        // OverlapPoint returns a Ground-layer collider at that exact point, or null when there is
        // none.
        var col = Physics2D.OverlapPoint(m_Particles.transform.position, ground);

        if(col!=null)
        {
            m_Particles.Emit(10);
            var sound = SoundManager.Instance.CreateAudio(MountainSounds.Floor1.AsphaltDrillSmash, 0, false, transform);
        }
    }

    public AudioElement GetDrillAudio()
    {
        return m_DrillEngine;
    }

    public AudioElement GetDrillSmashLoopAudio()
    {
        return m_DrillSmashLoop;
    }
}
