/*
 * Plays a random clip from its list after a random wait between m_MinTime and m_MaxTime seconds,
 * then draws a new wait. Each clip gets a random pitch and a random volume scaled by m_VolumeMul.
 * FixedUpdate does the countdown. If music is off at Init, the component disables itself, so no
 * sounds play until it is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;


public class MultiAudioZone : InteractableObject {

    [SerializeField]
    protected AudioClip[] m_SoundSource;
    [SerializeField]
    protected float m_Distance = 12;
    [SerializeField]
    protected float m_MinTime = 1;
    [SerializeField]
    protected float m_MaxTime = 10;
    [SerializeField]
    protected float m_MinPitch = 0.7f;
    [SerializeField]
    protected float m_MaxPitch = 1.3f;
    [SerializeField]
    protected float m_VolumeMul = 1;
    [SerializeField]
    protected float m_MinVolume = 0.7f;
    [SerializeField]
    protected float m_MaxVolume = 1.3f;
    [SerializeField]
    protected bool m_MapAudio;
    protected float m_Time;
    protected AudioElement m_Audio;

    protected override void Init() {
        base.Init();
        RandomizeTime();
        if (!SoundManager.Instance.IsMusicEnabled())
            enabled = false;
    }

    protected void FixedUpdate() {
        // The countdown runs on fixed timesteps; for example, a wait of 3.2 s with 0.02 s steps
        // fires after about 160 ticks.
        var delta = Time.fixedDeltaTime;
        m_Time -= delta;
        if (m_Time < 0) {
            var list = new List<AudioParameter>();
            list.Add(new Volume(m_VolumeMul * Random.Range(m_MinVolume, m_MaxVolume)));
            list.Add(new AudioDistance(m_Distance));
            list.Add(new AudioPitch(Random.Range(m_MinPitch, m_MaxPitch)));
            if (m_MapAudio)
                list.Add(new MapAudio());

            // The index is a random number below 100000 taken modulo the clip count, for example
            // 41237 % 3 = 2; an empty array makes the modulo throw.
            m_Audio = SoundManager.Instance.CreateAudio(m_SoundSource[Random.Range(0, 100000) % m_SoundSource.Length], 0, false, transform, true, list.ToArray());
            // The next wait starts only once a sound has been started, so clips longer than the
            // wait can overlap.
            RandomizeTime();
        }
    }
    protected void RandomizeTime() {
        m_Time = Random.Range(m_MinTime, m_MaxTime);
    }
    public float GetVolume() {
        return m_VolumeMul;
    }
    public void SetVolume(float v) {
        m_VolumeMul = v;
    }
}
