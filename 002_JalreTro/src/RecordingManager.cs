/*
 * The recording hub, published through the static Instance. It keeps a list of every enabled
 * recording button and refreshes all of them whenever that list changes. While a capture runs it
 * refreshes them on each fixed step and stops the capture once the elapsed time reaches the
 * serialized maximum. It also stops a capture when the app pauses or loses focus. It owns the last
 * screenshot texture and the preview window object, opening the window from FixedUpdate and
 * destroying it on request. The device's ScreenRecorder films; capture is available when it can and,
 * on Android, from API 21 on. The screenshot is taken when a capture stops.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RecordingManager : AdvancedMonoBehaviour {
    [SerializeField]
    protected GameObject m_PreviewWindowPrefab;
    [SerializeField]
    protected GameObject m_PreviewWindowPrefabUI;
    [SerializeField]
    protected GameObject m_StartRecordingAnimationPrefab;
    [SerializeField]
    protected float m_MaxRecordingTime;

    /// <summary>
    /// Buttons add themselves in OnEnable and remove themselves in OnDisable.
    /// </summary>
    protected List<RecordingButtonBase> m_Buttons = new List<RecordingButtonBase>();

    protected bool m_AvailableFlag;

    protected bool m_CaptutingFlag;

    protected Texture2D m_Texture;

    protected float m_StartRecordingTime;

    protected GameObject m_PreviewWindowObject;

    public static RecordingManager Instance;

    protected void Awake() {
        InstanceStart(ref Instance);
    }
    protected void OnDestroy() {
        InstanceStop(ref Instance);
    }
    public override void Start() {
        m_AvailableFlag = ScreenRecorder.IsAvailable && (Application.platform != RuntimePlatform.Android || GetAndroidVersion() >= 21);
        Refresh();
    }
    public float GetMaxRecordingTime() {
        return m_MaxRecordingTime;
    }
    public bool IsCapturingAvailable() {
        return m_AvailableFlag;
    }
    public GameObject GetStartAnimationPrefab() {
        return m_StartRecordingAnimationPrefab;
    }
    public bool IsCapturing() {
        return m_CaptutingFlag;
    }
    public bool IsPreviewAvailable() {
        return ScreenRecorder.IsRecordingAvailable;
    }
    private void OnEnable()
    {        
    }
    private void OnDisable()
    {        
    }
    /// <summary>
    /// Each button picks its state from the flags below and then updates that state.
    /// </summary>
    private void Refresh() {
        foreach (RecordingButtonBase b in m_Buttons) {
            b.RefreshRecording();
        }
    }
    private int GetAndroidVersion() {
        using(AndroidJavaClass clazz = new AndroidJavaClass("android.os.Build$VERSION")) {
            return clazz.GetStatic<int>("SDK_INT");
        }
    }
    /// <summary>
    /// Pausing ends a capture that is in progress. Resuming unpauses AudioListener.
    /// </summary>
    protected void OnApplicationPause(bool pause) {
        if (pause) {
            if (m_CaptutingFlag) {
                StopCapture();
            }
        }
        if (!pause) {
            AudioListener.pause = false;
        }
    }
    protected void OnApplicationFocus(bool focus) {
        if (!focus) {
            if (m_CaptutingFlag) {
                StopCapture();
            }
        }
        
        if (focus) {
            AudioListener.pause = false;
        }
    }
    /// <summary>
    /// The elapsed time counts from m_StartRecordingTime in Time.time seconds. A start at 12.0 read
    /// at 75.5 gives 63.5. When no capture runs it is 0.
    /// </summary>
    public float GetCaptureTime() {
        if (!m_CaptutingFlag) {
            return 0.0f;
        }

        return Time.time - m_StartRecordingTime;
    }
    public void StartCapture() {
        if (!m_AvailableFlag || m_CaptutingFlag) {
            return;
        }
        ScreenRecorder.StartRecording();
        m_CaptutingFlag = true;
        m_StartRecordingTime = Time.time;
        Refresh();
    }
    private IEnumerator ScreenShotCapture() {
        // Waiting for the end of the frame lets the rendered frame finish, which
        // ScreenCapture.CaptureScreenshotAsTexture needs.
        yield return new WaitForEndOfFrame();
        CaptureScreenshot();
    } 
    protected void CaptureScreenshot() {
        // Only one screenshot texture exists at a time, because the old one is released before the
        // new capture is stored.
        DestroyScreenshot();

        m_Texture = ScreenCapture.CaptureScreenshotAsTexture();
        m_Texture.name = "ScreeRecording";
    }
    public void EnableCapturing(bool value) {
        // The event name becomes "Rec_EnableCapture_True" or "Rec_EnableCapture_False".
        AnalyticsManager.Instance.comLogEvent("Rec_EnableCapture_" + value);
        PlayerPrefs.SetInt("CapturingEnabled", value ? 1 : 0);
    }
    public bool IsCapturingEnabled() {
        // When the preference has never been set, capturing counts as enabled.
        return PlayerPrefs.GetInt("CapturingEnabled", 1) == 1;
    }
    public void StopCapture() {
        if (!m_CaptutingFlag) {
            return;
        }
        ScreenRecorder.StopRecording();
        m_CaptutingFlag = false;
        StartCoroutine(ScreenShotCapture());
        Refresh();
    }
    public void Preview() {
        if (IsPreviewAvailable()) {
            ScreenRecorder.Preview();
        }
    }
    /// <summary>
    /// Stores the recording in the gallery and plays the open window's save animation.
    /// </summary>
    public void Save() {
        if (!IsPreviewAvailable()) {
            return;
        }
        ScreenRecorder.Save();
        if (m_PreviewWindowObject != null) {
            m_PreviewWindowObject.GetComponent<RecordingWindowBase>().PlaySaveAnimation();
        }
    }
    /// <summary>
    /// Drops the finished recording and its screenshot.
    /// </summary>
    public void Clear() {
        ScreenRecorder.Discard();
        DestroyScreenshot();
    }
    public void ClosePreviewWindow() {   
        if (m_PreviewWindowObject != null) {
            m_PreviewWindowObject.GetComponent<RecordingWindowBase>().CloseDialog();
        }         
    }
    public void AddButton(RecordingButtonBase b) {
        // A duplicate add changes nothing. A new button triggers a refresh of all buttons, so it
        // gets a state at once.
        if (!m_Buttons.Contains(b)) {
            m_Buttons.Add(b);
            Refresh();
        }
    }
    public void RemoveButton(RecordingButtonBase b) {
        if (m_Buttons.Remove(b)) {
            Refresh();
        }
    }
    /// <summary>
    /// The capture-time check comes after the refresh, so buttons show the last time value before
    /// the limit stops the capture.
    /// </summary>
    protected void FixedUpdate() {
        if (m_CaptutingFlag) {
            Refresh();

            float t = GetCaptureTime();
            float m = GetMaxRecordingTime();
            if (t >= m) {
                Instance.StopCapture();
            }
        } else {
            // This checks only every 30th frame of AdvancedTime. The other conditions are that no
            // preview window exists, a screenshot is held and preview is available. The preview
            // prefab is the world-space one during GamePlayState and the UI one in any other
            // state.
            if (AdvancedTime.Instance.GetFrame() % 30 == 0 && m_PreviewWindowObject == null && m_Texture != null && IsPreviewAvailable()) {
                GuiDialogsManager.Instance.CloseDialogs();
                
                if (StateManager.Instance.GetState() is GamePlayState) {
                    m_PreviewWindowObject = Instantiate(m_PreviewWindowPrefab);
                }
                else {
                    m_PreviewWindowObject = Instantiate(m_PreviewWindowPrefabUI);
                }
                m_PreviewWindowObject.GetComponent<RecordingWindowBase>().InitRecordingWindow(m_Texture);
            }
        }
    }
    public void DestroyRecordingDialog() {
        if (m_PreviewWindowObject != null) {
            GameObjectHelper.SafeDestroyObject(m_PreviewWindowObject);
            // Clearing the reference lets FixedUpdate open a new window later.
            m_PreviewWindowObject = null;
        }
    }
    protected void DestroyScreenshot() {
        if (m_Texture != null) {
            // DestroyImmediate frees the texture at once, and setting it to null makes the checks
            // above treat the screenshot as gone.
            DestroyImmediate(m_Texture);
            m_Texture = null;
        }
    }
}
