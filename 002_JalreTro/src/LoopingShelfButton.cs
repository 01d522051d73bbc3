/*
 * Scrolls a looping shelf while the button is held. Pressing moves the 0 to 1 animation factor
 * forward with a looping sound. Releasing picks the next shelf boundary, and Update keeps moving
 * until it reaches that boundary, then stops, silences the sound and enables and refreshes the
 * shelf's bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoopingShelfButton : PushUpInsideDoubleImageButton
{
    [SerializeField] protected Transform m_SnapperHoldersRoot;
    [SerializeField] protected OptiMomentFactorAnimation m_Animation;
    [SerializeField] protected float m_Speed;
    [SerializeField] protected float m_Direction;
    [SerializeField] protected int m_ShelfCount;

    protected float m_CurDirection;
    protected bool m_StopOnStep;
    protected float m_StepToStopOn;
    protected float m_AnimFloatVal;
    protected AudioElement m_Audio;

    public override void Start()
    {
        base.Start();

        // One looping audio is created here and afterwards only paused or resumed.
        m_Audio = SoundManager.Instance.CreateAudio(CastleSounds.ClosetScroll, 0.0f, true, transform, true, null);
        m_Audio.Pause(true);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // Clears a pending stop from an earlier release so the shelf keeps turning while held.
        m_StopOnStep = false;

        m_CurDirection = 1.0f;

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0.0f, false, transform, true, null);
        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.PianoOpen, 0.0f, false, transform, true, null);

        m_Audio.Pause(false);

        // The shelf's bodies are off while it turns; Update turns them on again where it stops.
        StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
        {
            b.EnableBy(false, this.GetHashCode().ToString());
        });
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_StopOnStep = true;
        float val = m_Animation.GetF();
        // With 4 shelves at factor 0.3: step is 0.25 and whole steps is 1, so the target is 0.501,
        // just past the next boundary. At 0.8 the target would be 1.001, clamped to 1, and Update
        // then stops at 1.0.
        float step = 1.0f / m_ShelfCount;
        int steps = (int)(val / step);

        m_StepToStopOn = Mathf.Clamp01(step * steps + step + 0.001f);
    }

    protected void Update()
    {
        // m_Direction only gates movement. The actual sign comes from m_CurDirection, which is 1
        // while turning and 0 once stopped.
        if (Mathf.Abs(m_Direction) > 0.00001f)
        {
            float val = m_Animation.GetF();

            // m_Speed is in hundredths of the factor per second, so a speed of 50 moves 0.5 per
            // second.
            val += m_CurDirection * m_Speed / 100.0f * Time.deltaTime;

            val = Mathf.Clamp(val, 0.0f, 1.0f);
            m_Animation.SetF(val);

            // Reaching 1 wraps the shelf to 0 so scrolling loops, while val stays 1 for the stop
            // check below.
            if (val == 1.0f)
            {
                m_Animation.SetF(0.0f);
            }


            if (m_StopOnStep && val >= m_StepToStopOn)
            {
                m_Animation.SetF(m_StepToStopOn);
                m_CurDirection = 0.0f;
                m_StopOnStep = false;

                m_Audio.Pause(true);

                StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
                {
                    b.EnableBy(true, this.GetHashCode().ToString());
                });

                StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
                {
                    b.Refresh();
                });
            }
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new FloatMicroSaveData()
        {
            ValueF = m_Animation.GetF(),
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var casted = (FloatMicroSaveData)data;
        m_AnimFloatVal = casted.ValueF;
        m_Animation.SetF(m_AnimFloatVal);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        StartCoroutine(PhysicsRefresh_Method());
    }

    /// <summary>
    /// Refreshes the shelf bodies once at the end of each of three frames after load.
    /// </summary>
    protected IEnumerator PhysicsRefresh_Method()
    {
        for (int i = 0; i < 3; ++i)
        {
            StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
            {
                b.Refresh();
            });

            yield return new WaitForEndOfFrame();
        }
    }
}
