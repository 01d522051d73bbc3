/*
 * Mountable drill that plays its working animation and loop sound while pressed or mounted, and
 * returns to idle and silence on release or unmount.
 */
using UnityEngine;


	
public class Drill : ArmsUpMount
{
    [SerializeField]
    protected Animation m_Animation;
    const string m_IdleAnimation = "Drill_Idle";
    const string m_ProcesseAnimation = "Drill_Process";
    /// <summary>
    /// Loop sound is created in Init, and the null checks guard calls that come before it.
    /// </summary>
    AudioElement m_DrillAudio;

    protected override void Init()
    {
        base.Init();
        m_DrillAudio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.DwarfDrillLoop, transform, true);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        // Switches to processing after the base handler runs.
        m_Animation.Play(m_ProcesseAnimation);
        m_DrillAudio?.Pause(false);
    }		

    public override void ActionUp(Vector3 mousePosition)
    {
        // Stops before the base handler runs, the reverse order of the press.
        m_Animation.Play(m_IdleAnimation);
        m_DrillAudio?.Pause(true);
        base.ActionUp(mousePosition);
    }

    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);
        m_Animation.Play(m_ProcesseAnimation);
        m_DrillAudio?.Pause(false);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        m_Animation.Play(m_IdleAnimation);
        m_DrillAudio?.Pause(true);
        base.OnUnMounted(ct);
    }
}
