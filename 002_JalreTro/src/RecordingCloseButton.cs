/*
 * Pressing this button closes the open preview window.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingCloseButton : PushUpInsideInteractable {
    public override void Do() {
        RecordingManager.Instance.ClosePreviewWindow();
    }
}
