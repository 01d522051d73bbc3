/*
 * A GUI recording button that is visible only while a capture runs. In every other case it uses
 * the hidden state, including after it is disabled.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingButtonGUI : RecordingButtonBase {
    protected override void OnDisable()
    {
        base.OnDisable();
        ChangeState<DisabledRecordingGUIButtonState>();
    }
    public override void RefreshRecording()
    {
        if (RecordingManager.Instance.IsCapturing())
        {
            ChangeState<CaptureRecordingGUIButtonState>();
        }
        else
        {
            ChangeState<DisabledRecordingGUIButtonState>();
        }

        m_State.RefreshRecording();        
    }
}
