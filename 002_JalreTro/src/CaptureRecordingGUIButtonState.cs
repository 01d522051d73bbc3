/*
 * The on-screen capture state of a GUI recording button. Start marks the reload and home elements
 * with a "Recording" status, shows the child "Button" and resets the timer text and progress ring.
 * Each RefreshRecording shows the elapsed capture time as mm:ss and fills the ring by elapsed time
 * over maximum time. Destroy undoes Start, and pressing the button stops the capture.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CaptureRecordingGUIButtonState : RecordingButtonStateBase {
    private Image m_Progress;
    private Text m_Text;

    public override void Start() {
        GuiElementsManager.Instance.SetElementStatus("MapReload", "Recording", true);
        GuiElementsManager.Instance.SetElementStatus("MapHome", "Recording", true);

        m_Parent.transform.Find("Button").gameObject.SetActive(true);

        // Start finds and caches these child paths, so later refreshes depend on Start having run
        // first, which ChangeState ensures.
        m_Text = m_Parent.transform.Find("Button/Recording/Text").GetComponent<Text>();

        m_Progress = m_Parent.transform.Find("Button/Recording/Progress").GetComponent<Image>();

        m_Text.text = "00:00";
        m_Progress.fillAmount = 0.0f;
    }
    public override void Do() {
        RecordingManager.Instance.StopCapture();
    }
    public override void Destroy() {
        GuiElementsManager.Instance.SetElementStatus("MapReload", "Recording", false);
        GuiElementsManager.Instance.SetElementStatus("MapHome", "Recording", false);

        m_Parent.transform.Find("Button").gameObject.SetActive(false);
    }
    public override void RefreshRecording() {
        float time = RecordingManager.Instance.GetCaptureTime();
        float maxRecordingTime = RecordingManager.Instance.GetMaxRecordingTime();

        // For example, 63.5 s becomes Minutes 1 and Seconds 3, which shows as "01:03".
        TimeSpan t = TimeSpan.FromSeconds(time);
        m_Text.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");

         // With a 120 s maximum, 63.5 s gives a fill of 0.529. The clamp caps the fill at 1 if a
         // refresh lands after the limit.
         float val = Mathf.Clamp(time / maxRecordingTime, 0.0f, 1.0f);
        m_Progress.fillAmount = val;
    }
}
