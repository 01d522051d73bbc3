/*
 * Runs the parents' panel and its social and settings buttons. Awake wires the buttons, parks the
 * panel off-screen to the right and turns off its camera. Open never shows the panel itself: it
 * gives KidLock a callback that logs an event and calls ShowDialog(true), then starts the lock, so
 * the panel appears only after a correct answer. ShowDialog hides or restores the current state's
 * GUI, sets the toggle animators to match the current sound and recording settings, slides the
 * panel, hands control to or from Intro, and recomputes the scroll height at the end of the frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GrownUps : AdvancedMonoBehaviour
{
    public static GrownUps Instance;
    private string m_WebsiteLink = "https://www.studio.example";
    private string m_FaceBookLink = "https://links.example/facebook";
    private string m_InstagramLink = "https://links.example/instagram";
    private Camera m_Camera;
    private RectTransform m_Panel;
    private RectTransform m_SlideContent;
    private Animator m_MusicAnimator;
    private Animator m_RecordingAnimator;
    /// <summary>
    /// Set as soon as ShowDialog is called, so it reads true or false while the slide is still
    /// running.
    /// </summary>
    private bool m_DialogOpened;

    protected void Awake()
    {
        InstanceStart<GrownUps>(ref Instance);
        m_Camera = transform.Find("Camera").GetComponent<Camera>();
        
        m_Panel = transform.Find("UI/Panel").GetComponent<RectTransform>();
        m_SlideContent = m_Panel.Find("Scroll View/SlideContent").GetComponent<RectTransform>();
        
        m_Panel.Find("Back").GetComponent<Button>().onClick.AddListener(Close);
        m_SlideContent.Find("Facebook/ButtonFacebook").GetComponent<Button>().onClick.AddListener(FacebookLike);
        m_SlideContent.Find("Instagram/ButtonInstagram").GetComponent<Button>().onClick.AddListener(InstagramLike);
        m_SlideContent.Find("Footer/Footer").GetComponent<Button>().onClick.AddListener(WebsiteOpen);

        // The Animator and the Button share a GameObject: the animator is kept, and the Button is
        // found again from it to attach the listener.
        m_MusicAnimator = m_SlideContent.Find("Settings/ButtonMusicToggle").GetComponent<Button>().GetComponent<Animator>();
        m_MusicAnimator.GetComponent<Button>().onClick.AddListener(ToggleMusic);
  
        m_RecordingAnimator = m_SlideContent.Find("Settings/ButtonCameraToggle").GetComponent<Button>().GetComponent<Animator>();
        m_RecordingAnimator.GetComponent<Button>().onClick.AddListener(ToggleVideoRecording);
   
        m_SlideContent.Find("Settings/ButtonRestorePurchases").GetComponent<Button>().gameObject.SetActive(false);
   
        // Off-screen x is 700 * width / height, so the offset grows with the aspect ratio: at
        // 1920x1080 it is about 1244.4. ShowDialog uses the same formula as its hide target, so
        // the two must stay equal.
        m_Panel.transform.localPosition = new Vector3((700f * Screen.width) / Screen.height, 0, 0);
        m_Panel.gameObject.SetActive(false);
        m_Camera.enabled = false;
    }
    
    private void OnDestroy()
    {
        InstanceStop<GrownUps>(ref Instance);
    }

    public void Close()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        ShowDialog(false);
    }

    public void Open()
    {
        // Replaces any earlier granted callback. KidLock clears it after one use, so every Open
        // must set it again.
        KidLock.Instance.SetAccessGrantedDelegate(() =>
        {
            AnalyticsManager.Instance.comLogEvent("Grown_ups_reading_opened");
            ShowDialog(true);
        });
        KidLock.Instance.InitLock();
    }

    public bool IsOpened()
    {
        return m_DialogOpened;
    }
    
    protected void ShowDialog(bool value)
    {
        // While the dialog is open, the state's GUI is hidden under the key "GrownUpsDialog".
        // Closing passes true to show it again.
        StateManager.Instance.GetState().SetGuiElementsVisible(!value, "GrownUpsDialog");
        m_DialogOpened = value;
        // On open, the panel and camera are turned on before the tween so the slide-in can be
        // seen. On close, they are turned off only in the finish callback, after the slide-out
        // ends.
        if(value)
        {
            m_Panel.gameObject.SetActive(true);
            m_Camera.enabled = true;
            m_MusicAnimator.SetBool("IsOn", SoundManager.Instance.IsMusicEnabled());
            m_RecordingAnimator.SetBool("IsOn", RecordingManager.Instance.IsCapturingEnabled());
        }
        
        // The tween starts two frames later and moves over 0.35 seconds. Its target is zero to
        // show the panel or the off-screen offset to hide it.
        TweenAdaptive.Begin(m_Panel.transform).DelayFrames(2).LocalPosition(value ? Vector3.zero : new Vector3((700f * Screen.width) / Screen.height, 0, 0), 0.35f).SmoothOut(0.2f).SmoothIn(10).FinishMethod(()=>
            {
                if(!value)
                {
                    m_Panel.gameObject.SetActive(false);
                    m_Camera.enabled = false;
                }
                else
                {
                    // Intro is turned off only once the panel has fully slid in.
                    Intro.Instance.Disable(true);
                }
                
            }).Go();

        // The scroll height is recomputed on close as well as on open.
        StartCoroutine(RescaleMethod());

        // On close, Intro is turned back on at once, without waiting for the slide-out to end.
        if(!value)
            Intro.Instance.Enable(GameStateAnimationValue.StartInAnimation);    
    }

    protected IEnumerator RescaleMethod()
    {
        // Waiting for the end of the frame lets the children's rects reflect any layout changes
        // made this frame before they are measured.
        yield return new WaitForEndOfFrame();
        ResizeScroll();   
    }

    private void ResizeScroll()
    {
        // Adds up the heights of the direct children only, so every direct child must carry a
        // RectTransform. For example, children 200, 300 and 100 high give SlideContent a height of
        // 600 and keep its width.
        float height = 0f;
        foreach(Transform element in m_SlideContent.transform)
        {
            height += element.GetComponent<RectTransform>().rect.height;
        }

        m_SlideContent.sizeDelta = new Vector2(m_SlideContent.sizeDelta.x, height);
    }
    private void RestorePurchases()
    {
    }


    private void ToggleMusic()
    {
        // Reads the current setting, then writes its inverse to both the sound manager and the
        // animator, so the two stay matched.
        bool isEnabled = SoundManager.Instance.IsMusicEnabled();
        
        SoundManager.Instance.EnableMusic(!isEnabled);
        m_MusicAnimator.SetBool("IsOn", !isEnabled);
    }

    private void ToggleVideoRecording()
    {
        bool isEnabled = RecordingManager.Instance.IsCapturingEnabled();
        
        RecordingManager.Instance.EnableCapturing(!isEnabled);
        m_RecordingAnimator.SetBool("IsOn", !isEnabled);
    }

    private void FacebookLike()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        AnalyticsManager.Instance.comLogEvent("Grown_ups_facebook_liked");
        Application.OpenURL(m_FaceBookLink);
    }
    private void WebsiteOpen()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        AnalyticsManager.Instance.comLogEvent("Grown_ups_web_page_opened");
        Application.OpenURL(m_WebsiteLink);
    }
    private void InstagramLike()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        AnalyticsManager.Instance.comLogEvent("Grown_ups_instagram_pressed");
        Application.OpenURL(m_InstagramLink);
    }
}
