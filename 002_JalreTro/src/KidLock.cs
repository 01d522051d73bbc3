/*
 * Arithmetic gate in front of the parents' content. Start wires the keypad buttons 1–9, each of
 * which sends its own object name as the digit, plus the close and back buttons, then parks the
 * panel above the view. A caller sets an unlock delegate, and optionally a denied delegate, then
 * calls InitLock, which picks a random question, clears the input and slides the dialog in. Each
 * key press appends a digit and checks it: a correct two-digit answer closes the dialog and runs
 * the unlock delegate once, while closing or going back runs the denied delegate once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class KidLock : AdvancedMonoBehaviour
{
    public static KidLock Instance;
    
    [SerializeField]
    protected string[] m_Questions;
    [SerializeField]
    protected string[] m_Answers;
    [SerializeField]
    protected Animation m_DeniedAnimation;
    
    private Camera m_Camera;
    
    private Text m_QuestionText;
    private Text m_AnswerText;

    protected UnlockDelegate m_DelegateUnlock;
    protected UnlockDelegate m_DelegateDenied;

    private int m_QuestionID;
    /// <summary>
    /// Digits typed so far, held as a string.
    /// </summary>
    private string m_CurrentAnswer;
    protected bool m_Opened;

    
    public override void Start()
    {
        InstanceStart(ref Instance);
        
        m_Camera = transform.parent.Find("Camera").GetComponent<Camera>();
        for(int i = 1; i <= 9; i++)
        {
            Transform button = transform.Find("Panel/"+i);
            // `button` is declared inside the loop, so each lambda captures its own transform. Its
            // name, "1" through "9", is the digit that gets appended.
            button.GetComponent<Button>().onClick.AddListener(()=> { AddNumber(button.name); SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);} );
        }

        m_QuestionText = transform.Find("Panel/QuestionText").GetComponent<Text>();
        m_AnswerText = transform.Find("Panel/AnswerText").GetComponent<Text>();
        
        transform.Find("Panel/BackgroundBack").GetComponent<Button>().onClick.AddListener(()=> {Close(); });
        transform.Find("Panel/Back").GetComponent<Button>().onClick.AddListener(BackButton);

        Transform panel = transform.Find("Panel");
        panel.localPosition = new Vector3(0, 500, 0);
        panel.gameObject.SetActive(false);
        m_Camera.enabled = false;
    }

    public void InitLock()
    {
        // The integer form of Random.Range excludes the maximum, so the index runs from 0 to
        // Length-1. An empty m_Questions gives an index out of range.
        m_QuestionID = Random.Range(0, m_Questions.Length);
        m_QuestionText.text = m_Questions[m_QuestionID];
        m_CurrentAnswer = string.Empty;
        RedrawInput();
        EnableDialog(true);
    }

    public bool IsOpened()
    {
        return m_Opened;
    }
    
    /// <summary>
    /// Close and BackButton both hide the dialog, then run and clear the denied delegate, so it
    /// fires at most once.
    /// </summary>
    public void Close()
    {
        EnableDialog(false);
        m_DelegateDenied?.Invoke();
        m_DelegateDenied = null;
    }

    public void EnableDialog(bool value)
    {
        // GUI visibility is updated before the early return, so it is set again even when the
        // dialog is already in the requested state.
        StateManager.Instance.GetState().SetGuiElementsVisible(!value, "KidLock");
        
        // This return stops a repeated call from restarting the tween and re-toggling the panel.
        if(m_Opened == value)
            return;

        m_Opened = value;
        GameObject panel = transform.Find("Panel").gameObject;
        if(value)
        {
            panel.gameObject.SetActive(true);
            m_Camera.enabled = true;
        }
        
        TweenAdaptive.Begin(panel.transform).DelayFrames(2).LocalPosition(value ? Vector3.zero : new Vector3(0, 500, 0), 0.2f).SmoothOut(0.3f).SmoothIn(10).FinishMethod(()=>
        {
            if(!value)
            {
                panel.gameObject.SetActive(false);
                m_Camera.enabled = false;
            }
        }).Go();
    }

    public void SetAccessGrantedDelegate(UnlockDelegate del)
    {
        m_DelegateUnlock = del;
    }

    public void SetAccessDeniedDelegate(UnlockDelegate del)
    {
        m_DelegateDenied = del;
    }

    public void AddNumber(string value)
    {
        m_CurrentAnswer += value;
        RedrawInput();
        
        CheckAnswer();
    }

    private void RedrawInput()
    {
        m_AnswerText.text = m_CurrentAnswer;
    }

    private void BackButton()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        EnableDialog(false);
        m_DelegateDenied?.Invoke();
        m_DelegateDenied = null;
    }
    
    private void CheckAnswer()
    {
        // Only input exactly two digits long is checked. A single digit just waits, and a wrong
        // pair clears the input, so it never grows past two. With answer "12", pressing 1 does
        // nothing more, then pressing 2 matches. Answers of any other length can never match.
        if(m_CurrentAnswer.Length > 1 && m_CurrentAnswer.Length < 3)
        {
            if(m_CurrentAnswer == m_Answers[m_QuestionID])
            {
                EnableDialog(false);
                SoundManager.Instance.CreateAudio(MountainSounds.KidLockAccept, 0, false, transform, false);
                m_DelegateDenied = null;
                m_DelegateUnlock?.Invoke();
                // Cleared after the call, so one unlock grants access once.
                m_DelegateUnlock = null;
            }
            else
            {
                // A wrong pair resets the input so the next two presses start a fresh attempt.
                m_CurrentAnswer = string.Empty;
                RedrawInput();
                SoundManager.Instance.CreateAudio(MountainSounds.KidLockDenied, 0, false, transform, false);
                m_DeniedAnimation.Play();
            }
        }
    }
}
