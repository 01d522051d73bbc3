/*
 * Hides both the Idle and Recording children, so neither button visual shows.
 */
using UnityEngine;

public class DisabledRecordingButtonState : RecordingButtonStateBase
{
    public override void Start()
    {
        m_Parent.transform.Find("Idle").gameObject.SetActive(false);
        m_Parent.transform.Find("Recording").gameObject.SetActive(false);
    }
}
