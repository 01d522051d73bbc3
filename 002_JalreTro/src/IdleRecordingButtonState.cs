/*
 * A hold-to-start state. Pressing raises a fill at one unit per second, and releasing lowers it
 * again. Once the fill reaches 1 while still held, a countdown prefab plays, all input is forced
 * up and capture starts. Both the fill and recording coroutines run on the parent, but only the
 * fill coroutine is tracked, so release or Destroy can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IdleRecordingButtonState : RecordingButtonStateBase
{
    private Coroutine m_Routine;

    /// <summary>
    /// m_CurrentFill is what the shader shows, and m_TargetFill is where the running fill coroutine
    /// is heading.
    /// </summary>
    private float m_TargetFill;
    private float m_CurrentFill;
    /// <summary>
    /// Keeps ActionStay from starting a second recording during the same hold; it is cleared on
    /// release.
    /// </summary>
    private bool m_FullyPressed;
    private Renderer m_Object;

    public override void Start()
    {
        m_Parent.transform.Find("Idle").gameObject.SetActive(true);
        m_Object = m_Parent.transform.Find("Idle/Fill").GetComponent<Renderer>();
        m_Parent.transform.Find("Idle").GetComponent<PhysicsButton>().EnableBy(true, "RecordingIdle");
    }

    public override void ActionDown()
    {
        StartChangingFill(1);
    }

    public override void ActionUp()
    {
        StartChangingFill(0);
        m_FullyPressed = false;
    }

    public override void ActionStay()
    {
        // Exact equality works because MoveTowards returns the target itself once it is within one
        // step. Setting target and fill to 0 also ends the running fill loop.
        if (!m_FullyPressed && m_CurrentFill == 1)
        {
            PressedButton();
            m_FullyPressed = true;
            m_TargetFill = 0;
            SetFill(0);
        }
    }

    public override void Destroy()
    {
        m_Parent.transform.Find("Idle").gameObject.SetActive(false);
        m_Parent.transform.Find("Idle").GetComponent<PhysicsButton>().CompleteDisable();
        SetFill(0);

        // Stopping the fill coroutine keeps it from writing to the hidden material afterwards.
        if (m_Routine != null)
        {
            m_Parent.StopCoroutine(m_Routine);
            m_Routine = null;
        }
    }

    private void PressedButton()
    {
        m_Parent.StartCoroutine(StartRecording());
    }

    /// <summary>
    /// Stopping the previous routine first keeps two coroutines from pulling the fill in opposite
    /// directions.
    /// </summary>
    private void StartChangingFill(float target)
    {
        if (m_Routine != null)
        {
            m_Parent.StopCoroutine(m_Routine);
            m_Routine = null;
        }
        m_Routine = m_Parent.StartCoroutine(FillRoutine(target));
    }

    IEnumerator FillRoutine(float target)
    {
        m_TargetFill = target;

        // The loop checks the field, not the argument, so changing m_TargetFill elsewhere can end
        // it early. Example: going from 0.4 to 1 at 0.016 s per frame takes about 38 frames.
        while (m_TargetFill != m_CurrentFill)
        {
            float desF = Mathf.MoveTowards(m_CurrentFill, target, Time.deltaTime);
            SetFill(desF);
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    private IEnumerator StartRecording()
    {

        // Capture starts only after the countdown animation finishes and every held input is
        // forced up.
        yield return m_Parent.StartCoroutine(CreatePreCaptureAnimation());

        InputProcess.Instance.ForceAllUpHard();

        RecordingManager.Instance.StartCapture();
    }

    public IEnumerator CreatePreCaptureAnimation()
    {
        // The prefab goes under the camera's buttons parent and needs a child named Parent with an
        // Animation. The instance is destroyed once playback ends, which is checked each frame.
        GameObject obj = GameObject.Instantiate(RecordingManager.Instance.GetStartAnimationPrefab(),
            CameraControll.Instance.GetButtonsParent());
        Animation anim = obj.transform.Find("Parent").GetComponent<Animation>();
        
        anim.Play();

        while (anim.isPlaying)
        {
            yield return null;
        }

        GameObject.Destroy(obj);
    }

    /// <summary>
    /// The only writer of this state's _Fill, so m_CurrentFill always matches what is shown.
    /// </summary>
    private void SetFill(float fill)
    {
        m_CurrentFill = fill;
        m_Object.material.SetFloat("_Fill", m_CurrentFill);
    }
}
