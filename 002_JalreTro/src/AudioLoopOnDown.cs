/*
 * Plays a looping sound only while the object is held. A press resumes it, and release or reset
 * pauses it, with the audio element handling the fades. SetSoundEnable lets subclasses silence it;
 * re-enabling while still pressed resumes it at once.
 */
using UnityEngine;

public class AudioLoopOnDown : InteractableObject
{
    [SerializeField]
    protected SoundType m_Sound;

    protected AudioElement m_Audio;

    protected bool m_SoundEnabled;

    protected override void Init()
    {
        base.Init();

        // The element is made once here. Its first Pause(false) builds the controller.
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound.m_SoundEnum, transform, true, null);

        m_SoundEnabled = true;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        if (m_SoundEnabled)
        {
            m_Audio?.Pause(false);
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        m_Audio?.Pause(true);
        base.ActionUp(mousePosition);
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Audio?.Pause(true);
    }

    protected void SetSoundEnable(bool enable)
    {
        m_SoundEnabled = enable;

        if (!enable)
        {
            m_Audio?.Pause(true);
        }
        else
        {
            if (m_Pressed)
            {
                m_Audio?.Pause(false);
            }
        }
    }
}
