/*
 * Runs the intro screen: its animation, looping music and the play button. Enable shows the
 * screen, picks the entry animation from the start value and starts or resumes the music. Disable
 * pauses the music and hides the screen either at once or after a 2 s countdown in Update. OnPlay
 * plays the exit animation, switches to the map state and asks for an app-open ad to load.
 */
using ValraDex;
using UnityEngine;
using UnityEngine.UI;

public class Intro : GUIComponent
{
    public static Intro Instance;
    [SerializeField]
    protected Animator m_Animator;
    [SerializeField]
    protected GameObject m_Intro;
    [SerializeField]
    protected Button m_PlayButton;
    [SerializeField]
    protected AudioClip m_IntroAudio;
    protected AudioElement m_Audio;

    /// <summary>
    /// Seconds left before the intro is hidden; -1 means no hide is pending.
    /// </summary>
    protected float m_TimeToDisable = -1;

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
        m_PlayButton.onClick.AddListener(OnPlay);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.InstanceStop(ref Instance);
    }
    /// <summary>
    /// Cancels any pending delayed hide so a quick re-enable is not hidden again. Start values
    /// other than the two handled here play no animation.
    /// </summary>
    public void Enable(GameStateAnimationValue startValue)
    {
        m_TimeToDisable = -1;
        m_Intro.SetActive(true);


        AlvitroGlobal.ShowSDKUI(false, false);
        switch (startValue)
        {
            case GameStateAnimationValue.StartInAnimation:
                m_Animator.Play("FirstScreen");
                Fader.Instance.FadeOut();
                break;
            case GameStateAnimationValue.BackInAnimation:
                m_Animator.Play("FromIslandsToIntro");
                break;
        }
        Offset(transform.parent, m_Intro.transform);

        // The music loop is created only once and is paused and resumed after that, so repeated
        // enables never stack copies of it.
        if (m_Audio == null)
        {
            m_Audio = SoundManager.Instance.CreateAudioLoop(m_IntroAudio, transform, false, new PauseStopTime(1.5f));
            m_Audio.GetObject().AddComponent<AudioMuteController>();
        }
        else
        {
            m_Audio.Pause(false);
        }
    }
    /// <summary>
    /// The null-conditional call lets Disable run before Enable has created the music.
    /// </summary>
    public void Disable(bool instant)
    {
        if(instant)
        {
            m_TimeToDisable = -1;
            m_Intro.SetActive(false);
        }
        else
        {
            m_TimeToDisable = 2;
        }
        m_Audio?.Pause(true);
    }
    protected void Update()
    {
        if(m_TimeToDisable > 0)
        {
            m_TimeToDisable -= Time.deltaTime;
            if(m_TimeToDisable <= 0)
            {
                m_Intro.SetActive(false);
            }
        }
    }

    protected void OnPlay()
    {
        m_Animator.Play("IntroEnd");
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0);
        StateManager.Instance.SetState(new MapStateFromIntro());

        ValraDex.AlvitroGlobal.ShowSDKUI(false, false);

        alvitroLog.LevelLog("51", "0", false);
        

        JalreTroControl.Instance.LoadOpenAd();
    }
}
