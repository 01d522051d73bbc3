/*
 * Drives one AudioSource's volume as the product of three IntervalMovers: the pause/stop fade, the
 * max-volume fade, and the squared distance factor. The in-game global volume is also multiplied
 * in when in game. ResumeAudio restarts a coroutine that advances the movers and writes the volume
 * every frame. The coroutine ends when the source is muted or paused to zero. It destroys the
 * object once a stop fade ends, a one-shot clip's time runs out, or there was no clip. SetInGame
 * must come before Init, which reads it to choose the camera.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Fade durations in seconds. Each is the time an IntervalMover takes to cross the full 0 to 1
    /// range.
    /// </summary>
    public static float DefaultPauseTime = 0.5f;
    public static float DefaultDistanceTime = 1.5f;
    public static float DefaultVolumeTime = 0.5f;

    /// <summary>
    /// m_VolumeMover is unclamped, so SetInitial and Set can both store a value above 1.
    /// </summary>
    protected IntervalMover m_PauseStopVolumeMover = new IntervalMover(100000, DefaultPauseTime, true);
    protected IntervalMover m_VolumeMover = new IntervalMover(100000, DefaultVolumeTime, false);
    protected IntervalMover m_DistanceMover = new IntervalMover(100000, DefaultDistanceTime, true);

    protected bool m_Muted;

    /// <summary>
    /// World units at which the distance factor reaches zero, either off the side of the view or
    /// away from the map camera.
    /// </summary>
    protected float m_Distance = 12.0f;
    protected float m_AudioPosition = float.MinValue;

    protected float m_LastPlayTime;

    protected bool m_Initialized;

    protected AudioElement m_Parent;
    protected Transform m_Camera;

    protected AudioSource m_Source;

    protected bool m_InGame;

    protected float m_TimeToPlay;

    /// <summary>
    /// Set by Stop. Once true, Pause no longer moves the fade, and reaching zero ends the object
    /// instead of just disabling the source.
    /// </summary>
    protected bool m_ControllMoverFinish;

    protected bool m_MapCamera;

    /// <summary>
    /// Set by Set2D: the distance factor stays at 1.
    /// </summary>
    protected bool m_2D;

    public void Init(AudioElement parent)
    {
        m_Parent = parent;

        if (m_InGame)
        {
            if (m_MapCamera)
            {
                SetMapAudio();
            }
            else
            {
                if (CameraControll.Instance != null)
                {
                    m_Camera = CameraControll.Instance.GetCamera().transform;
                }
            }
        }

        m_Source = GetComponent<AudioSource>();

        if (m_Source != null)
        {
            if (m_Source.clip == null)
            {
                m_Source = null;
            }
            else
            {
                // Looping clips never time out. One-shots get one extra second past the clip
                // length before the coroutine drops the source.
                m_TimeToPlay = m_Source.loop ? float.MaxValue : m_Source.clip.length + 1.0f;
            }
        }

        SetInitMaxVolume(1.0f);
        // Starts the distance factor at its current value so the sound does not fade down from
        // full on the first frame.
        m_DistanceMover.SetInitial(CalcDistanceVolume());

        PassVolume();
        ResumeAudio();

        m_Initialized = true;

    }

    public void SetMapAudio()
    {
        if (MapCameraControll.Instance != null)
        {
            m_Camera = MapCameraControll.Instance.GetCamera().transform;
            m_MapCamera = true;
        }
    }

    public void ResumeAudio() 
    {
        StopAllCoroutines();

        if (isActiveAndEnabled)
        {
            StartCoroutine(UpdateMethod());
        }
    }

    protected void OnDestroy()
    {
        m_Parent?.MarkDestroyed();
    }

    protected void PassVolume()
    {
        if (m_Source != null)
        {
            var vol = m_PauseStopVolumeMover.Get();
            vol *= m_VolumeMover.Get();
            // The distance factor is squared, so 0.5 gives 0.25.
            vol *= Mathf.Pow(m_DistanceMover.Get(), 2.0f);

            if (m_InGame)
            {
                vol *= IngameAudio.Instance.GetVolume();
            }

            m_Source.volume = vol;
        }
    }

    protected float CalcDistanceVolume()
    {
        var distanceVolume = 1.0f;

        if (m_InGame && !m_2D)
        {
            // In game, a missing camera makes the sound silent.
            if (m_Camera == null || m_Camera.GetComponent<Camera>() == null)
            {
                return 0.0f;
            }

            var cam = m_Camera.GetComponent<Camera>();

            if (m_MapCamera)
            {
                distanceVolume = 1.0f - Mathf.Clamp(Vector3.Distance(m_Camera.position, transform.position) / m_Distance, 0.0f, 1.0f);
            }
            else
            {
                // Screen (0,0) is Unity's bottom-left corner, so leftUp holds the view's minimum x
                // and y and rightDown the maximum.
                var leftUp = cam.ScreenToWorldPoint(Vector3.zero);
                var rightDown = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));

                var vx = 1.0f;
                var posx = transform.position.x;

                if (posx < leftUp.x)
                {
                    // Example: m_Distance 12 and a source 3 units left of the view give vx = 1 -
                    // 3/12 = 0.75. Vertically the fade always spans 1 unit, so 0.5 above the view
                    // gives vy 0.5.
                    vx = 1.0f - Mathf.Clamp(Mathf.Abs(posx - leftUp.x), 0, m_Distance) / m_Distance;
                }
                if (posx > rightDown.x)
                {
                    vx = 1.0f - Mathf.Clamp(Mathf.Abs(posx - rightDown.x), 0, m_Distance) / m_Distance;
                }

                var vy = 1.0f;
                var posy = transform.position.y;

                if (posy < leftUp.y)
                {
                    vy = 1.0f - Mathf.Clamp(Mathf.Abs(posy - leftUp.y), 0, 1.0f);
                }
                if (posy > rightDown.y)
                {
                    vy = 1.0f - Mathf.Clamp(Mathf.Abs(posy - rightDown.y), 0, 1.0f);
                }

                distanceVolume = vy * vx;
            }
        }

        return distanceVolume;
    }

    /// <summary>
    /// Restarts the max volume from zero and moves it back up to its current value over the volume
    /// time.
    /// </summary>
    public void FadeIn()
    {
        var v = m_VolumeMover.Get();
        m_VolumeMover.SetInitial(0);
        m_VolumeMover.Set(v);
        PassVolume();
        ResumeAudio();
    }

    public void Set2D()
    {
        m_2D = true;
        m_DistanceMover.SetInitial(1.0f);
        PassVolume();
    }

    public void SetDistance(float d)
    {
        m_Distance = d;
    }

    public void SetInGame(bool a)
    {
        m_InGame = a;
    }

    public void SetMaxVolumeInterpolationTime(float t)
    {
        m_VolumeMover.SetTime(t);
        ResumeAudio();
    }

    public void SetInitMaxVolume(float m)
    {
        m_VolumeMover.SetInitial(m);
        PassVolume();
        ResumeAudio();
    }

    public void SetMaxVolume(float m)
    {
        m_VolumeMover.Set(m);
        PassVolume();
        ResumeAudio();
    }

    public void SetPitch(float m)
    {
        if (m_Source != null)
        {
            m_Source.pitch = m;
        }
    }

    public void SetPan(float value)
    {
        if (m_Source != null)
        {
            m_Source.panStereo = value;
        }
    }

    public void SetMuted(bool value)
    {
        m_Muted = value;
    }

    public void SetStopPauseInterpolationTime(float t)
    {
        m_PauseStopVolumeMover.SetTime(t);
        ResumeAudio();
    }

    /// <summary>
    /// Fades to zero over the pause/stop time. The coroutine then drops the source and destroys the
    /// object.
    /// </summary>
    public void Stop()
    {
        m_PauseStopVolumeMover.Set(0);
        m_ControllMoverFinish = true;
        ResumeAudio();
    }

    /// <summary>
    /// Sets the pause level instantly, disables the source and halts the coroutine. Only
    /// Pause(false) re-enables the source.
    /// </summary>
    public void InitialPause(bool p)
    {
        if (!m_ControllMoverFinish)
        {
            m_PauseStopVolumeMover.SetInitial(p ? 0 : 1);
            PassVolume();
            if (m_Source != null)
            {
                m_Source.enabled = false;
            }
            StopAllCoroutines();
        }
    }

    public void Pause(bool p)
    {
        if (!m_ControllMoverFinish)
        {
            m_PauseStopVolumeMover.Set(p ? 0 : 1);
        }

        if (!p)
        {
            if (m_Source != null)
            {
                m_Source.enabled = true;
            }

            // When resuming from full silence, the distance factor also restarts at zero so it
            // fades in with the pause fade.
            if (m_PauseStopVolumeMover.GetInt() == 0)
            {
                m_DistanceMover.SetInitial(0);
            }
        }

        ResumeAudio();
    }

    public void RandomTime()
    {
        // Needs m_Source set. It is null when there was no clip or after the coroutine dropped it.
        m_Source.time = UnityEngine.Random.Range(0, m_Source.clip.length);
    }

    protected void OnEnable()
    {
        ResumeAudio();
    }

    protected IEnumerator UpdateMethod()
    {
        while (true)
        {            
            if (m_Source != null)
            {
                // GetTime falls back to this when the source reports a time near zero.
                m_LastPlayTime = m_Source.time;

                if (m_Source != null && m_Muted)
                {
                    m_Source.enabled = false;

                    break;
                }

                if (m_Source != null)
                {
                    m_PauseStopVolumeMover.Move(Time.deltaTime);

                    // At zero after Stop, the source is dropped so the object is destroyed below.
                    // After a pause, the source is only disabled and the coroutine ends until
                    // ResumeAudio.
                    if (m_PauseStopVolumeMover.GetInt() == 0)
                    {
                        if (m_ControllMoverFinish)
                        {
                            m_Source = null;
                        }
                        else
                        {
                            m_Source.enabled = false;
                            break;
                        }
                    }
                }

                if (m_Source != null)
                {
                    m_VolumeMover.Move(Time.deltaTime);
                }
                if (m_Source != null)
                {
                    // The distance target is recomputed every frame and approached over
                    // DefaultDistanceTime, so camera moves fade smoothly.
                    m_DistanceMover.Set(CalcDistanceVolume());
                    m_DistanceMover.Move(Time.deltaTime);
                }

                if (m_Source != null)
                {
                    PassVolume();
                }
            }

            if (m_Source != null)
            {
                m_TimeToPlay -= Time.deltaTime;
                if (m_TimeToPlay < 0)
                {
                    m_Source = null;
                }
            }

            // AddComponent runs OnEnable before Init, so this flag keeps that early coroutine from
            // destroying the object.
            if (m_Source == null && m_Initialized)
            {
                GameObjectHelper.SafeDestroyObject(gameObject, false);

                break;
            }

            yield return null;
        }
    }

    public float GetTime()
    {
        if (m_Source == null)
        {
            return 0.0f;
        }

        var t = m_Source.time;

        if (t <= 0.0001f)
        {
            t = m_LastPlayTime;
        }
        return t;
    }

    public void SetTime(float time)
    {
        m_Source.Stop();
        m_Source.time = time;
        m_Source.Play();
    }

    public AudioSource GetSource()
    {
        return m_Source;
    }
}
