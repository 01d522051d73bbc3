/*
 * A castle gate that is lifted by holding it. During a hold, each ActionStay moves a normalized
 * offset along Dir at m_AnimationSpeed per second, and the Animator is posed at that offset.
 * Reaching either end reverses Dir, stops movement until the next press, and plays the end sound
 * and particles. A tap shorter than 0.5 seconds instead moves the gate for 25 frames through a
 * coroutine. Offset and Dir form the saved state and are reapplied to the Animator on OnEnable and
 * ApplyState. The loop sound plays only while the gate moves.
 */
using System.Collections;
using UnityEngine;

public class CastleGateMicroSaveData : StateMicroSaveData
{
    /// <summary>
    /// Normalized animation time from 0 to 1; Dir is +1 or -1.
    /// </summary>
    public float Offset;
    public int Dir;
}
public class CastleGate : InteractableObject
{
    [SerializeField] protected Animator m_Animator;
    [SerializeField] protected SoundType m_AnimationLoopSound;
    [SerializeField] protected SoundType m_AnimationEndSound;   
    
    [SerializeField] protected float m_AnimationSpeed;
    [SerializeField] protected string m_AnimationStateName;
    [SerializeField] protected GameObject m_ParticlesLow;
    [SerializeField] protected GameObject m_ParticlesHigh;

    protected bool m_Stopped;
    protected AudioElement m_Audio;
    protected Animator m_AnimatorValue;
    protected CastleGateMicroSaveData m_Values = new CastleGateMicroSaveData();

    protected ParticleSystem[] m_PartL;
    protected ParticleSystem[] m_PartH;
    protected Coroutine m_Coroutine;
    protected float m_PressedTime;

    protected override void Init()
    {
        
        base.Init();

        // A Dir of 0, as in fresh data, becomes 1, so the first press moves the gate toward 1.
        if (m_Values.Dir == 0)
        {
            m_Values.Dir = 1;
        }
        
        m_Stopped = false;
        if (m_ParticlesLow != null)
        {
            m_PartL = m_ParticlesLow.GetComponentsInChildren<ParticleSystem>();
        }
        if (m_ParticlesHigh != null)
        {
            m_PartH = m_ParticlesHigh.GetComponentsInChildren<ParticleSystem>();
        }

        m_Audio = SoundManager.Instance.CreateAudioLoop(m_AnimationLoopSound, transform);
    }
    
    protected void OnEnable()
    {
        if (m_Animator != null && m_Animator.isActiveAndEnabled)
        {
            // Poses the Animator at the saved offset; this is skipped when the Animator is
            // inactive or disabled.
            m_Animator.Play(m_AnimationStateName, 0, m_Values.Offset);
        }

    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        
        
        m_PressedTime = Time.time;
        StartAnimation();
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        EndAnimation();
    }
    
    IEnumerator CoroutineAnimation()
    {
        for (int i = 0; i < 25; i++)
        {
            ProcessAnimation(-1);
            yield return null;
        }

        // If the gate was pressed again during these 25 frames, the loop sound keeps playing.
        if (!m_Pressed)
        {
            m_Audio.Pause(true);
        }

        m_Coroutine = null;
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        ProcessAnimation(-1);
        base.ActionStay(mousePosition);
    }

    void StartAnimation()
    {
        m_Stopped = false;
        m_Audio.Pause(false);
    }

    void EndAnimation()
    {
        // Example: a 0.2 s tap starts the 25-frame coroutine, while releasing after a 1 s hold
        // just pauses the sound.
        if(Time.time - m_PressedTime < 0.5f)
        {
            if (m_Coroutine == null)
            {
                m_Coroutine = StartCoroutine(CoroutineAnimation());
            }
            else
            {
                // Restarts the burst from zero instead of running two bursts at once.
                StopCoroutine(m_Coroutine);
                m_Coroutine = StartCoroutine(CoroutineAnimation());
            }
        }
        else
        {
            m_Audio.Pause(true);
        }
    }
    
    protected virtual void ProcessAnimation(float value = -1)
    {
        // Once an end is reached, every step only pauses the sound until StartAnimation clears
        // m_Stopped.
        if (m_Stopped)
        {
            m_Audio.Pause(true);
            return;
        }
        
        // A value of 0 or more sets the offset directly; the default -1 steps it. Example: 0.4 + 1
        // × 0.5 × 0.02 gives 0.41.
        m_Values.Offset = value >= 0?value:m_Values.Offset + m_Values.Dir * m_AnimationSpeed * Time.deltaTime;

        m_Values.Offset = Mathf.Clamp01(m_Values.Offset);
        // Checked after clamping, so overshooting to 1.03 becomes exactly 1 and ends the run.
        if (m_Values.Offset >= 1 || m_Values.Offset <= 0)
        {
            AnimationEnd();
        }

        m_Animator.Play(m_AnimationStateName, 0, m_Values.Offset);
    }

    protected virtual void AnimationEnd()
    {
        // A top-end offset is stored as 0.999 instead of 1, while a bottom-end offset stays 0.
        m_Values.Offset = Mathf.Clamp(m_Values.Offset, 0, 0.999f);
        m_Values.Dir *= -1;

        m_Stopped = true;

        PlayEffects();
    }

    protected virtual void PlayEffects()
    {
        SoundManager.Instance.CreateAudio(m_AnimationEndSound.m_SoundEnum, 0, false, transform);
        // Dir is already flipped here, so Dir 1 means the gate has just reached 0 and plays the
        // low particles; reaching 1 plays the high ones.
        PlayParticles(m_Values.Dir == 1 ? m_PartL : m_PartH);
    }

    protected void PlayParticles(ParticleSystem[] m_PList)
    {
        if (m_PList == null) return;
        foreach (var p in m_PList)
        {
            p.Play();
        }
    }

    public override StateMicroSaveData GetState()
    {
        // Returns the live object, so later movement changes the returned data.
        return m_Values;
    }

    public override void ResetState()
    {
        base.ResetState();
        
        // Only the loop sound is paused here; m_Values is left as it is.
        m_Audio.Pause(true);
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        CastleGateMicroSaveData d = (CastleGateMicroSaveData) data;
        // The given data becomes the live state, which later movement changes.
        m_Values = d;
        
        // Reuses OnEnable to pose the Animator at the loaded offset.
        OnEnable();
    }
}
