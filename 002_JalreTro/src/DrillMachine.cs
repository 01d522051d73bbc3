/*
 * Drives a drill that spins while a snapper is held or the player presses it, and drills into the
 * secret room while held. RefreshDrill recomputes the drilling flag on every press, hold and
 * release, and SetDrill switches the three looped sounds and the particles only when that flag
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillMachine : SnapperHolderAnimation
{
    [SerializeField] protected List<ParticleSystem> m_Particles = new List<ParticleSystem>();
    [SerializeField] protected DiamondsSecretRoom m_SecretRoom;
    [SerializeField] protected Animation m_Animation;
    [SerializeField] protected WheelBarrowBehaviourModel m_Behaviour;
    [SerializeField] protected CrystalsIC m_Creator;
    [SerializeField] protected PhysicsBody m_FallPlace;

    private const string m_DrillEngine = "DrillMachine_Engine";
    private const string m_DrillSpin = "DrillMachine_Drill";
    private const string m_DrillIdle = "DrillMachine_Idle";

    private bool m_Drilling;

    private AudioElement m_EngineAudio;
    private AudioElement m_EngineIntenseAudio;
    private AudioElement m_DrillRockAudio;

    protected override void Init()
    {
        base.Init();

        // All three loops are created once here; later code only pauses and resumes them.
        m_EngineAudio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.DrillEngine, this.transform, true, new Volume(0.7f));
        m_DrillRockAudio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.DrillRocks, this.transform);
        m_EngineIntenseAudio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.DrillEngineIntense, this.transform);
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);
        m_Animation.CrossFade(m_DrillSpin, 1f);

        m_EngineAudio?.Pause(false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Animation.CrossFade(m_DrillIdle, 1f);

        m_EngineAudio?.Pause(true);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Animation.CrossFade(m_DrillSpin, 1f);

        m_EngineAudio?.Pause(false);
        RefreshDrill();
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        RefreshDrill();

        // A snapped snapper keeps the drill spinning after release; only an empty drill goes idle
        // and quiet.
        if (GetAnySnappedSnapper() != null) {
            m_Animation.CrossFade(m_DrillSpin, 1f);
        } else {
            m_Animation.CrossFade(m_DrillIdle, 1f);
            m_EngineAudio?.Pause(true);
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        RefreshDrill();

        if(m_Drilling) {
            // Called every frame the drill is held and drilling.
            m_SecretRoom.Drill();
        }
    }

    protected void SetDrill(bool drill)
    {
        if (m_Drilling != drill)
        {
            // These read the old flag, which here is the opposite of drill. Example: drill going
            // true gives Pause(false) for the rocks and the intense engine and Pause(true) for the
            // normal engine; going false swaps them back.
            m_DrillRockAudio?.Pause(m_Drilling);
            m_EngineAudio?.Pause(!m_Drilling);
            m_EngineIntenseAudio?.Pause(m_Drilling);
            m_Drilling = drill;
            m_Particles.ForEach(x => x.EnableEmission(drill));
        }
    }

    public void RefreshDrill()
    {
        // Drilling needs a press, a secret room not yet on, and the behaviour model's animation
        // position past 0.8.
        SetDrill((m_Pressed && !m_SecretRoom.IsOn() && m_Behaviour.GetCurAnimationPosition() > 0.8f));
    }

    public override void ResetState()
    {
        base.ResetState();

        m_DrillRockAudio?.Pause(true);
        m_EngineIntenseAudio?.Pause(true);
        m_Particles.ForEach(x => x.EnableEmission(false));
        m_Drilling = false;
    }
}
