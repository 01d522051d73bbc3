/*
 * The idle GUI state: it only hides the child "Button".
 */
using UnityEngine;


public class DisabledRecordingGUIButtonState : RecordingButtonStateBase {
    public override void Start() {
        m_Parent.transform.Find("Button").gameObject.SetActive(false);
    }
}
