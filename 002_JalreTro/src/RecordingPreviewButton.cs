/*
 * Pressing this button asks RecordingManager to show a preview.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingPreviewButton : PushUpInsideInteractable {
    public override void Do() {
        RecordingManager.Instance.Preview();
    }
}
