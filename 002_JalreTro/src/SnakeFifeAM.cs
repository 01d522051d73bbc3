/*
 * Plays a looped flute sound created at Init with a random start time. The loop resumes when an
 * interactable mount leaves every part in the hands, and pauses on unmount or while a menu is
 * open. Mounting also switches the character's snake flute behaviour. ResetState stops the loop
 * and creates a new one in its place.
 */
using UnityEngine;

public class SnakeFifeAM:DepartableAM, InvokeGameGuiInterface
{
    AudioElement m_Audio;
    bool m_Mounted;

    protected override void Init()
    {
        base.Init();
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound.m_SoundEnum, transform, true, new RandomTime(true));
    }

    public override void OnMountedSilent(CharacterTrigger ct)
    {
        base.OnMountedSilent(ct);
        if (ct.IsInteractable() && IsAllDeparted())
        {
            m_Mounted = true;
            // The null checks cover calls made before Init has created the loop.
            if (m_Audio != null)
            {
                m_Audio.Pause(false);
            }
            CharacterBase ch = ct.GetParentCharacter();
            ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
            {
                d.Get<SnakeFluteDecisionType>().SetOn(true);
            });
            
        }
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        if (ct.IsInteractable())//when dining with ugly, juggggling mounted and back, true sound
        {
            m_Mounted = false;
            if (m_Audio != null)
            {
                m_Audio.Pause(true);
            }
            CharacterBase ch = ct.GetParentCharacter();
            ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
            {
                d.Get<SnakeFluteDecisionType>().SetOn(false);
            });
        }
    }

    /// <summary>
    /// Left empty so that only the loop sounds on mount.
    /// </summary>
    protected override void PlaySound(CharacterTrigger trigger)
    {
    }

    public override void ResetState()
    {
        base.ResetState();
        // Stopping first keeps the old loop from playing alongside the new one.
        if (m_Audio != null)
        {
            m_Audio.Stop();
        }
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound.m_SoundEnum, transform, true, new RandomTime(true));
    }

    public void InvokeGui()
    {
        if (m_Audio != null)
        {
            m_Audio.Pause(true);
        }
    }

    public void InvokeGame()
    {
        if (m_Audio != null && m_Mounted)
        {
            m_Audio.Pause(false);
        }
    }
}
