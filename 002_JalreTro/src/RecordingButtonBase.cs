/*
 * The shared base for recording buttons. It joins RecordingManager's button list while enabled and
 * keeps exactly one state object, which receives Do and RefreshRecording.
 */
using UnityEngine;
using UnityEngine.Events;


public class RecordingButtonBase : PushUpInsideInteractable {
    protected RecordingButtonStateBase m_State;

    protected virtual void OnEnable() {
        RecordingManager.Instance.AddButton(this);    
    }
    protected virtual void OnDisable() {
        if (RecordingManager.Instance != null) {
            RecordingManager.Instance.RemoveButton(this);
        }
    }
    public virtual void RefreshRecording() { 
    }
    public override void Do() {
        m_State.Do();
    }
    /// <summary>
    /// Asking for the current state type does nothing, so repeated refreshes do not restart that
    /// state. Otherwise the old state's Destroy runs before the new state is parented and started.
    /// </summary>
    protected void ChangeState<T>() where T : RecordingButtonStateBase, new() {
        if (m_State != null && typeof(T) == m_State.GetType()) {
            return;
        }

        if (m_State != null) {
            m_State.Destroy();
        }

        m_State = new T();
        m_State.SetParent(this);
        m_State.Start();
    }
}
