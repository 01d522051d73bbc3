/*
 * The button state while recording. It shows the Recording child and enables its capsule button,
 * then displays elapsed time as mm:ss with a fill of elapsed over maximum length. Pressing it
 * stops the capture.
 */
using System;
using UnityEngine;

public class CaptureRecordingButtonState : RecordingButtonStateBase
{

    private Renderer m_Progress;
    private TextMesh m_Text;

    public override void Start()
    {
        m_Parent.transform.Find("Recording").gameObject.SetActive(true);
        m_Parent.transform.Find("Recording").GetComponent<PhysicsButtonCapsule>().EnableBy(true, "RecordingCapture");
        m_Text = m_Parent.transform.Find("Recording/Text").GetComponent<TextMesh>();
        m_Progress = m_Parent.transform.Find("Recording/Progress").GetComponent<Renderer>();
        // Text and fill start at zero, so nothing from an earlier recording shows.
        m_Text.text = "00:00";
        m_Progress.material.SetFloat("_Fill", 0);
    }

    public override void Do()
    {

        RecordingManager.Instance.StopCapture();
    }

    public override void Destroy()
    {
        m_Parent.transform.Find("Recording").gameObject.SetActive(false);
        m_Parent.transform.Find("Recording").GetComponent<PhysicsButtonCapsule>().CompleteDisable();
    }

    /// <summary>
    /// Example: 75.4 seconds of a 300-second maximum shows 01:15 with a fill of about 0.25. The
    /// fill stays at 1 past the maximum.
    /// </summary>
    public override void RefreshRecording()
    {
        float time = RecordingManager.Instance.GetCaptureTime();

        float maxSeconds = RecordingManager.Instance.GetMaxRecordingTime();

        TimeSpan t = TimeSpan.FromSeconds(time);

        m_Text.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");

        float fill = Mathf.Clamp(time / maxSeconds, 0, 1);

        m_Progress.material.SetFloat("_Fill", fill);
    }
}
