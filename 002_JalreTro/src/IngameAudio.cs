/*
 * A single scene-wide volume factor that AudioController multiplies into every in-game sound.
 * ConstructVolume makes it silent at once. StartVolume fades it up over 1.5 s and StopVolume down
 * over 0.5 s, advanced each Update.
 */
using UnityEngine;

public class IngameAudio : AdvancedMonoBehaviour
{
    public static IngameAudio Instance;

    public static float DefaultVolumeTimeIn = 1.5f;
    public static float DefaultVolumeTimeOut = 0.5f;

    /// <summary>
    /// Starts at full, so sounds are audible if ConstructVolume is never called.
    /// </summary>
    protected IntervalMover m_VolumeMover = new IntervalMover(100000, DefaultVolumeTimeIn, true);

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    public void ConstructVolume()
    {
        m_VolumeMover.SetInitial(0);
        m_VolumeMover.Set(0);
    }

    public void StartVolume()
    {
        m_VolumeMover.SetTime(DefaultVolumeTimeIn);
        m_VolumeMover.Set(1);
    }

    public void StopVolume()
    {
        m_VolumeMover.SetTime(DefaultVolumeTimeOut);
        m_VolumeMover.Set(0);
    }

    public float GetVolume()
    {
        return m_VolumeMover.Get();
    }

    protected void Update()
    {
        m_VolumeMover.Move(Time.deltaTime);
    }
}
