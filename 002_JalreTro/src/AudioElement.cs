/*
 * Holds everything needed to play one sound and builds its AudioController on demand. Parameters
 * are told apart by subclass. Before creation they are stored one per type, with later ones
 * replacing earlier ones, and Create applies them in list order. After creation, SetParameter
 * forwards them straight to the controller. The controller calls MarkDestroyed when its object
 * goes, and IsFinished reads that as finished only if Create ran.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The subclass type, not the value, selects which controller setting a parameter changes.
/// </summary>
public class AudioParameter
{
    public float Value;

    public AudioParameter(float v)
    {
        Value = v;
    }
}

public class AudioPitch : AudioParameter
{
    public AudioPitch(float v) : base(v)
    {

    }
}

public class AudioPan : AudioParameter
{
    public AudioPan(float v) : base(v)
    {

    }
}

public class Volume : AudioParameter
{
    public Volume(float v) : base(v)
    {
    }
}

/// <summary>
/// Stored as 1 or 0. IsRandomTime treats anything above 0.5 as on.
/// </summary>
public class RandomTime : AudioParameter
{
    public RandomTime(bool v) : base(v ? 1.0f : 0.0f)
    {
    }
}

public class PauseStopTime : AudioParameter
{
    public PauseStopTime(float v) : base(v)
    {
    }
}

public class VolumeTime : AudioParameter
{
    public VolumeTime(float v) : base(v)
    {
    }
}

public class AudioDistance : AudioParameter
{
    public AudioDistance(float v) : base(v)
    {
    }
}

/// <summary>
/// Its value is unused; its presence switches the controller to the map camera.
/// </summary>
public class MapAudio : AudioParameter
{
    public MapAudio() : base(0.0f)
    {
    }
}

/// <summary>
/// Its value is unused; its presence starts the sound silent and fades it up to its volume.
/// </summary>
public class AudioFadeIn : AudioParameter
{
    public AudioFadeIn() : base(0.0f)
    {
    }
}

/// <summary>
/// Its value is unused; its presence keeps the sound at full volume wherever the camera is.
/// </summary>
public class Audio2D : AudioParameter
{
    public Audio2D() : base(0.0f)
    {
    }
}

public class AudioElement
{
    protected AudioController m_Audio;

    protected Transform m_TargetTransform;
    protected GameObject m_Source;
    protected string m_ClipName;
    protected AudioClip m_Clip;
    protected float m_Delay;
    protected bool m_Loop;
    protected bool m_InGame;

    protected bool m_Created;

    protected List<AudioParameter> m_Parameters = new List<AudioParameter>();

    public void SetParameters(GameObject source, Transform target, string clip1, AudioClip clip2, float delay, bool loop, bool inGame, AudioParameter[] prm)
    {
        m_TargetTransform = target;
        m_Source = source;
        m_ClipName = clip1;
        m_Clip = clip2;
        m_Delay = delay;
        m_Loop = loop;
        m_InGame = inGame;

        // Parameters are appended, so calling this twice keeps both sets.
        if (prm != null)
        {
            m_Parameters.AddRange(prm);
        }
    }

    /// <summary>
    /// Builds a looped sound and silences it at once, so Pause(false) then fades it in.
    /// </summary>
    protected void CreateLooped()
    {
        if (m_Audio == null)
        {
            Create();
            m_Audio?.InitialPause(true);
        }
    }

    public void Create()
    {
        if (m_Audio == null)
        {
            m_Created = true;

            // The prefab copy is made even if no clip is found. In that case it is destroyed
            // again, m_Audio stays null and IsFinished reports true.
            var obj = GameObject.Instantiate(m_Source, m_TargetTransform);

            if (m_Clip == null)
            {
                m_Clip = SoundManager.Instance.GetClip(m_ClipName);
            }

            if (m_Clip != null)
            {
                obj.GetComponent<AudioSource>().clip = m_Clip;

                if (m_Delay > 0)
                {
                    obj.GetComponent<AudioSource>().PlayDelayed(m_Delay);
                }
                else
                {
                    obj.GetComponent<AudioSource>().Play();
                }

                obj.GetComponent<AudioSource>().loop = m_Loop;

                // Init runs before the parameters below, so a Volume parameter overrides the 1.0
                // start volume that Init sets.
                m_Audio = obj.AddComponent<AudioController>();

                m_Audio.SetInGame(m_InGame);

                m_Audio.Init(this);

                // Only sounds looked up by name get their controller object renamed.
                if (m_ClipName != null)
                {
                    m_Audio.name = "Audio_" + m_Clip.name;
                }

                foreach (var p in m_Parameters)
                {
                    if (p is AudioPitch)
                    {
                        m_Audio.SetPitch(p.Value);
                    }
                    else if (p is Volume)
                    {
                        // At creation, volume is set instantly. After creation, SetParameter uses
                        // SetMaxVolume, which fades over the volume time.
                        m_Audio.SetInitMaxVolume(p.Value);
                    }
                    else if (p is PauseStopTime)
                    {
                        m_Audio.SetStopPauseInterpolationTime(p.Value);
                    }
                    else if (p is VolumeTime)
                    {
                        m_Audio.SetMaxVolumeInterpolationTime(p.Value);
                    }
                    else if (p is AudioDistance)
                    {
                        m_Audio.SetDistance(p.Value);
                    }
                    else if (p is MapAudio)
                    {
                        m_Audio.SetMapAudio();
                    }
                    else if (p is RandomTime)
                    {
                        m_Audio.RandomTime();
                    }
                    else if (p is AudioPan)
                    {
                        m_Audio.SetPan(p.Value);
                    }
                    else if (p is AudioFadeIn)
                    {
                        m_Audio.FadeIn();
                    }
                    else if (p is Audio2D)
                    {
                        m_Audio.Set2D();
                    }
                }
            }
            else
            {
                GameObject.Destroy(obj);
            }
        }
    }

    public void SetParameter(AudioParameter p)
    {
        if (p != null)
        {
            if (m_Audio == null)
            {
                // Replaces the first stored parameter of exactly the same type. Subclasses count
                // as different types.
                for (int i = 0; i < m_Parameters.Count; ++i)
                {
                    if (m_Parameters[i].GetType() == p.GetType())
                    {
                        m_Parameters[i] = p;

                        return;
                    }
                }

                m_Parameters.Add(p);
            }
            else
            {
                // RandomTime has no branch here, so after creation it is only honoured through
                // Pause.
                if (p is AudioPitch)
                {
                    m_Audio.SetPitch(p.Value);
                }
                else if (p is Volume)
                {
                    m_Audio.SetMaxVolume(p.Value);
                }
                else if (p is PauseStopTime)
                {
                    m_Audio.SetStopPauseInterpolationTime(p.Value);
                }
                else if (p is VolumeTime)
                {
                    m_Audio.SetMaxVolumeInterpolationTime(p.Value);
                }
                else if (p is AudioDistance)
                {
                    m_Audio.SetDistance(p.Value);
                }
                else if (p is MapAudio)
                {
                    m_Audio.SetMapAudio();
                }
                else if (p is AudioPan)
                {
                    m_Audio.SetPan(p.Value);
                }
            }
        }
    }

    public void Stop()
    {
        m_Audio?.Stop();
    }

    public bool IsFinished()
    {
        // A null controller before Create ran counts as not finished.
        return m_Audio == null && m_Created;
    }

    public void Pause(bool pause)
    {
        // The first resume builds the looped sound.
        if (!pause)
        {
            CreateLooped();
        }

        m_Audio?.Pause(pause);

        // Each pause or resume jumps to a random position when RandomTime is on.
        if (IsRandomTime())
        {
            m_Audio?.RandomTime();
        }
    }

    protected bool IsRandomTime()
    {
        foreach (var i in m_Parameters)
        {
            if (i is RandomTime)
            {
                return i.Value > 0.5f;
            }
        }
        return false;
    }

    public void MarkDestroyed()
    {
        m_Audio = null;
    }

    public float GetTime()
    {
        if (m_Audio != null)
        {
            return m_Audio.GetTime();
        }
        return 0.0f;
    }

    public void SetTime(float time)
    {
        m_Audio?.SetTime(time);
    }

    /// <summary>
    /// Needs the controller to exist.
    /// </summary>
    public GameObject GetObject()
    {
        return m_Audio.gameObject;
    }
} 
