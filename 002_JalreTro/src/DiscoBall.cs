/*
 * A short tap toggles the disco ball. ActionDown records the press time, and ActionUp flips the on
 * state only if the release comes within 0.2 seconds. SetOn sets a target speed of 1 or 0, toggles
 * particle emission and plays the on or off sound unless silent. When turned on audibly, it also
 * moves to the next music loop. Update eases the speed toward the target. While the speed is above
 * zero, it spins the rotator, shifts the particle simulation space and fades the materials to
 * match.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscoBall : Simple2StateObjectWithActionDown 
{
    [SerializeField] protected Transform m_Rotator;
    [SerializeField] protected ParticleSystem m_Particles;
    [SerializeField] protected Transform m_SimulationSpace;
    [SerializeField] protected float m_RotationSpeed;
    [SerializeField] protected float m_SimulationSpeed;
    [SerializeField] protected MeshRenderer m_Renderer;
    [SerializeField] protected MeshRenderer m_LightsRenderer;
    [SerializeField] protected float m_LightsIntensity;
    [SerializeField] protected Transform m_AudioDestination;

    protected float m_Speed;
    protected float m_TargetSpeed;
    protected float m_DownTime;
    protected int m_MusicIndex;
    /// <summary>
    /// Filled once with two looping audio elements. InitMusic returns early when the list is
    /// already filled, so no duplicates are created.
    /// </summary>
    protected List<AudioElement> m_DiscoMusic = new List<AudioElement>();

    protected override void Init()
    { 
        InitMusic();
    }

    void InitMusic()
    {
        if (m_DiscoMusic.Count > 0)
            return;

        m_DiscoMusic.Add(SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor2.DiscoBallMusic1, m_AudioDestination));
        m_DiscoMusic.Add(SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor2.DiscoBallMusic2, m_AudioDestination));
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
        m_DownTime = Time.time;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        m_Pressed = false;
        if (Time.time - m_DownTime < 0.2f) SetOn(!m_On);
    }

    protected override void SetOn(bool on, bool silent = false)
    {
        base.SetOn(on, silent);
        m_TargetSpeed = on ? 1f : 0f;

        ParticleSystem.EmissionModule em = m_Particles.emission;
        em.enabled = m_On;

        // For silent changes, the materials jump straight to the final on or off look.
        if (silent) SetMaterialColor(m_On ? 1f : 0f);

        if (!silent)
        {
            SoundManager.Instance.CreateAudio(on ? MountainSounds.Floor2.DiscoBallOn : MountainSounds.Floor2.DiscoBallOff, 0f, false, transform, true);
        }

        if (m_DiscoMusic.Count == 0) InitMusic();

        if (on && !silent)
        {
            m_MusicIndex++;
            // With two loops the index alternates 0, 1, 0. The first audible turn-on after
            // ResetState plays loop 1.
            if (m_MusicIndex >= m_DiscoMusic.Count) m_MusicIndex = 0;
        }

        for (int d = 0; d < m_DiscoMusic.Count; d++)
        {
            // Every loop except the selected one stays paused, and all loops pause when the ball
            // is off.
            if (m_DiscoMusic[d] != null) m_DiscoMusic[d].Pause((!on) || (m_MusicIndex != d));       
        }
    }

    void Update()
    {
        // The speed changes by at most Time.deltaTime per frame, so a full ramp from 0 to 1 takes
        // one second.
        float previousSpeed = m_Speed;
        m_Speed = Mathf.MoveTowards(m_Speed, m_TargetSpeed, Time.deltaTime);

        if (m_Speed > 0.0001f)
        {
            Vector3 localEulerAngles = m_Rotator.localEulerAngles;
            localEulerAngles.y += Time.deltaTime * m_RotationSpeed * m_Speed;
            m_Rotator.localEulerAngles = localEulerAngles;

            Vector3 localPosition = m_SimulationSpace.localPosition;
            localPosition.x -= Time.deltaTime * m_Speed * m_SimulationSpeed;
            m_SimulationSpace.localPosition = localPosition;

            SetMaterialColor(m_Speed);
        }
        else if (previousSpeed > 0f)
        {
            SetMaterialColor(0f);
        }
    }

    protected void SetMaterialColor(float f)
    {
        // The ball goes from 0.85 grey at rest to full white at speed 1. These writes go to
        // sharedMaterial, so every renderer using the same material changes too.
        float v = 0.85f + f*0.15f;        
        m_Renderer.sharedMaterial.color = new Color(v, v, v, 1f);

        v = f * m_LightsIntensity;
        m_LightsRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, v);
        // The lights alpha scales with m_LightsIntensity, and the renderer is hidden when the
        // alpha falls to 0.01 or below.
        m_LightsRenderer.enabled = v > 0.01f;       
    }

    public override void ResetState()
    {
        base.ResetState();
        // Speed and target are zeroed together, so nothing eases back after a reset.
        m_TargetSpeed = m_Speed = 0f;
        m_MusicIndex = 0;
    }
}
