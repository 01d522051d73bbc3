/*
 * Creates one positional ambient sound on this transform during Init. Its volume is the local
 * multiplier, scaled by the ambience manager's per-clip level unless the zone is map audio; map
 * audio gets a MapAudio parameter instead.
 */
using System.Collections.Generic;
using UnityEngine;


public class AudioZone : InteractableObject {

    [SerializeField]
    protected AudioClip m_SoundSource;
    [SerializeField]
    protected float m_VolumeMul = 1.0f;
    [SerializeField]
    protected float m_Distance = 12;
    [SerializeField]
    protected bool m_MapAudio;
    protected AudioElement m_Audio;
    
    protected override void Init() {
        base.Init();

        float v = m_VolumeMul;
        // The per-clip level is looked up by the clip's name, so m_SoundSource must be assigned.
        if (!m_MapAudio)
            v *= AmbienceManager.Instance.GetVolume(m_SoundSource.name);

        var list = new List<AudioParameter>();
        list.Add(new Volume(v));
        list.Add(new AudioDistance(m_Distance));
        if (m_MapAudio)
            list.Add(new MapAudio());

        m_Audio = SoundManager.Instance.CreateAudio(m_SoundSource, 0, true, base.transform, true, list.ToArray());
    }
    public float GetVolume() {
        return m_VolumeMul;
    }
    public void SetVolume(float v) {
        // Changes only the stored multiplier; the sound created in Init keeps its volume.
        m_VolumeMul = v;
    }
}
