/*
 * The shared base for recording preview dialogs. Creating one hides the current state's GUI
 * elements under the "RecordingWindow" key. Closing one shows them again, clears
 * RecordingManager's data and has the manager destroy the window object and forget its reference.
 */
using UnityEngine;


public class RecordingWindowBase : GuiDialogBase {
    protected void Awake() {
        StateManager.Instance.GetState().SetGuiElementsVisible(false, "RecordingWindow");
    }
    public override void CloseDialog() {
        StateManager.Instance.GetState().SetGuiElementsVisible(true, "RecordingWindow");
        RecordingManager.Instance.Clear();
        RecordingManager.Instance.DestroyRecordingDialog();
    }
    /// <summary>
    /// A window that still exists always reports itself as open.
    /// </summary>
    public override bool IsDialogOpened() {
        return true;
    }
    public virtual void PlaySaveAnimation() {
    }
    public virtual void InitRecordingWindow(Texture2D texture) {
    }
    protected virtual void SetFrameSize() {
    }
    protected virtual void SetScreenShot(Texture2D texture) {
    }
}
