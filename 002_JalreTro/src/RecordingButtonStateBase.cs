/*
 * The base for recording button states, where every hook does nothing by default. SetParent has to
 * come before Start because the states use m_Parent from Start onward.
 */
using UnityEngine;


public class RecordingButtonStateBase {
    protected RecordingButtonBase m_Parent;

    public void SetParent(RecordingButtonBase b) {
        m_Parent = b;
    }
    public virtual void Start() {
    }
    public virtual void ActionDown() {
    }
    public virtual void ActionStay() {
    }
    public virtual void ActionUp() {
    }
    public virtual void Do() {
    }
    public virtual void Destroy() {
    }
    public virtual void RefreshRecording() {
    }
}
