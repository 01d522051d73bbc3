/*
 * Pressing this button asks RecordingManager to save the recording.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingSaveButton : PushUpInsideInteractable
{
    public override void Do()
    {
        RecordingManager.Instance.Save();
    }
}
