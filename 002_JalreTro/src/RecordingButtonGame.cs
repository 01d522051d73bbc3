/*
 * A recording button placed in the game scene that takes its state from RecordingManager and
 * passes touch input to that state. RefreshRecording picks the disabled, capturing or idle state
 * and then lets that state update itself. Touch enter plays a click sound and then sends
 * ActionDown. Touch exit sends ActionUp before the base handling runs.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingButtonGame : RecordingButtonBase
{
    protected override void OnDisable()
    {
        base.OnDisable();
        ChangeState<DisabledRecordingButtonState>();
    }
    public override void RefreshRecording()
    {
        // The disabled state is checked first, so a capture in progress still shows the disabled
        // button when capturing is unavailable or switched off in the player preference.
        if (!RecordingManager.Instance.IsCapturingAvailable() || !RecordingManager.Instance.IsCapturingEnabled())
        {
            ChangeState<DisabledRecordingButtonState>();
        }
        else if (RecordingManager.Instance.IsCapturing())
        {
            ChangeState<CaptureRecordingButtonState>();
        }
        else
        {
            ChangeState<IdleRecordingButtonState>();
        }

        m_State.RefreshRecording();        
    }
    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, false, transform, false, null);

        m_State.ActionDown();        
    }
    protected override void TouchExits(Vector3 mousePosition)
    {
        m_State.ActionUp();

        base.TouchExits(mousePosition);        
    }
    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        // ActionStay reaches the state only while the pointer is still inside the button's bounds.
        if (CalcIsInside(mousePosition))
        {
            m_State.ActionStay();
        }
    }
}
