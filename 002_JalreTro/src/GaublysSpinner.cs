/*
 * Globe spun by dragging: while it is held, horizontal mouse movement sets the spin speed and the
 * loop sound's volume. On release a coroutine eases the speed to zero and then stops the sound.
 */
using System.Collections;
using UnityEngine;

public class GaublysSpinner : InteractableObject
{
    private float m_CurrentSpeed;
    private float m_TargetSpeed;
    private Animator m_Animator;
    private AudioElement m_Audio;
    [SerializeField]
    protected float m_MaxSpeed = 12f;

    protected override void Init()
    {
        m_Animator = GetComponent<Animator>();
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        // Cancels any slowdown and the old sound so that a new grab starts afresh.
        this.StopAllCoroutines();
        m_Audio?.Stop();

        m_Audio = SoundManager.Instance.CreateAudioLoop(CastleSounds.Floor3.GlobeSpin, transform, true, new PauseStopTime(0.5f), new Volume(0f));
        m_Audio.Pause(false);
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        m_CurrentSpeed = Input.GetAxis("Mouse X") * 3f;
        // Mouse X is scaled by 3 and clamped to ±m_MaxSpeed: a reading of 5 gives 15, which clamps
        // to 12 for a volume of 1.
        m_CurrentSpeed = Mathf.Clamp(m_CurrentSpeed, m_MaxSpeed * -1f, m_MaxSpeed);
        m_Animator.SetFloat("Speed", m_CurrentSpeed);

        m_Audio?.SetParameter(new Volume(Mathf.Abs(m_CurrentSpeed / m_MaxSpeed)));
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_TargetSpeed = 0f;


        StartCoroutine(this.SlowDown());
    }

    private IEnumerator SlowDown()
    {
        while (m_CurrentSpeed != m_TargetSpeed)
        {
            // Speed falls at 4 units per second, so from 12 it stops after 3 s; MoveTowards lands
            // exactly on the target, which ends the loop.
            m_CurrentSpeed = Mathf.MoveTowards(m_CurrentSpeed, m_TargetSpeed, Time.deltaTime * 4f);
            m_Animator.SetFloat("Speed", m_CurrentSpeed);

            m_Audio?.SetParameter(new Volume(Mathf.Abs(m_CurrentSpeed / m_MaxSpeed)));
            yield return null;
        }

        m_Audio?.Stop();
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Audio?.Stop();
    }
}
