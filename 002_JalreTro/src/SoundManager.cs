/*
 * Creates AudioElement objects for looped and one-shot sounds from a sound name, a SoundType or a
 * clip, all built on the shared m_AudioShot prefab. Awake and OnDestroy pass Instance to
 * InstanceStart and InstanceStop. The manager also stops or destroys audio under a transform. It
 * stores the music on/off choice in PlayerPrefs and pushes it to every AudioMuteController.
 * Export, restore and source sync are forwarded to m_Parameters.
 */
using UnityEngine;
using System.IO;
using System.Linq.Expressions;
using Newtonsoft.Json;

public class SoundManager : AdvancedMonoBehaviour
{
    static public SoundManager Instance;

    [SerializeField]
    protected DataSoundManager m_Parameters;

    /// <summary>
    /// Prefab handed to every AudioElement created here through SetParameters.
    /// </summary>
    [SerializeField]
    protected GameObject m_AudioShot;

    /// <summary>
    /// Names started with one_in_the_frame during frame m_FrameSoundsFrame.
    /// </summary>
    protected System.Collections.Generic.HashSet<string> m_FrameSounds = new System.Collections.Generic.HashSet<string>();
    protected int m_FrameSoundsFrame = -1;

    public void Awake()
    {
        InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public AudioClip GetClip(string type)
    {
        return m_Parameters.GetCustomSound(type);
    }

    /// <summary>
    /// Unwraps the SoundType into its m_SoundEnum name and uses the string overload, so the same
    /// P_Null rule applies.
    /// </summary>
    public AudioElement CreateAudioLoop(SoundType type, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        return CreateAudioLoop(type.m_SoundEnum,trans,inGame,prm);
    }

    public AudioElement CreateAudioLoop(string type, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        // The name P_Null means no sound: the caller gets null and must check for it before using
        // the element.
        if (type == "P_Null")
        {
            return null;
        }
        AudioElement audioElement = new AudioElement();
        // Delay is fixed at 0 and loop at true, and the clip argument is null because the name is
        // passed instead.
        audioElement.SetParameters(m_AudioShot, trans, type, null, 0.0f, true, inGame, prm);
        return audioElement;
    }

    public AudioElement CreateAudioLoop(AudioClip clip, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        AudioElement audioElement = new AudioElement();
        audioElement.SetParameters(m_AudioShot, trans, string.Empty, clip, 0.0f, true, inGame, prm);
        audioElement.Create();
        return audioElement;
    }

    public AudioElement CreateAudio(SoundType type, float delay, bool loop, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        return CreateAudio(type.m_SoundEnum, delay, loop, trans, inGame, prm);
    }

    public AudioElement CreateAudio(string type, float delay, bool loop, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        return CreateAudio(type, delay, loop, trans, inGame, false, false, false, prm);
    }

    public AudioElement CreateAudio(SoundType type, float delay, bool loop, Transform trans, bool inGame = true, bool fade = false, bool as2D = false, bool one_in_the_frame = false, AudioParameter[] prm = null)
    {
        return CreateAudio(type.m_SoundEnum, delay, loop, trans, inGame, fade, as2D, one_in_the_frame, prm);
    }

    /// <summary>
    /// fade starts the sound silent and raises it to its volume over the volume time, as2D drops
    /// the fall-off with distance from the camera, and one_in_the_frame returns null without a
    /// sound when the same name was already started with it in this frame.
    /// </summary>
    public AudioElement CreateAudio(string type, float delay, bool loop, Transform trans, bool inGame = true, bool fade = false, bool as2D = false, bool one_in_the_frame = false, AudioParameter[] prm = null)
    {
        if (type == "P_Null")
        {
            return null;
        }
        if (one_in_the_frame)
        {
            if (m_FrameSoundsFrame != Time.frameCount)
            {
                m_FrameSounds.Clear();
                m_FrameSoundsFrame = Time.frameCount;
            }
            if (!m_FrameSounds.Add(type))
            {
                return null;
            }
        }
        AudioElement audioElement = new AudioElement();
        audioElement.SetParameters(m_AudioShot, trans, type, null, delay, loop, inGame, prm);
        // Appended after the caller's parameters, so the fade rises to a Volume given there.
        if (fade)
        {
            audioElement.SetParameter(new AudioFadeIn());
        }
        if (as2D)
        {
            audioElement.SetParameter(new Audio2D());
        }
        audioElement.Create();
        return audioElement;
    }

    /// <summary>
    /// A sound at the transform, without delay or loop.
    /// </summary>
    public AudioElement CreateAudio(string type, Transform trans)
    {
        return CreateAudio(type, 0, false, trans);
    }

    /// <summary>
    /// A sound with no place in the world (interface clicks), so it is not an in-game sound.
    /// </summary>
    public AudioElement CreateAudio(string type, float delay)
    {
        return CreateAudio(type, delay, false, null, false);
    }

    public AudioElement CreateAudio(AudioClip clip, float delay, bool loop, Transform trans, bool inGame = true, params AudioParameter[] prm)
    {
        AudioElement audioElement = new AudioElement();
        audioElement.SetParameters(m_AudioShot, trans, string.Empty, clip, delay, loop, inGame, prm);
        audioElement.Create();
        return audioElement;
    }

    public void StopEveryNotLoopedAudio(Transform t)
    {
        // Each transform from GetChildTransforms goes to StaticRun with a callback that calls Stop
        // on the AudioController it receives.
        foreach (Transform all in GameObjectHelper.GetChildTransforms(t))
        {
            StaticRun(all, delegate (AudioController a)
            {
                a.Stop();
            });
        }
        return;
    }

    public void DestroyEveryNotLoopedAudio(Transform t)
    {
        Transform[] allChilds = GameObjectHelper.GetChildTransforms(t);

        for (int i = 0; i < allChilds.Length; i++)
        {
            // Copied into a local inside the loop so each callback destroys its own child's
            // GameObject rather than reading the shared loop index later.
            Transform tran = allChilds[i];

            StaticRun(tran, delegate (AudioController a)
            {
                GameObject.Destroy(tran.gameObject);
            });
        }
    }

    public DataSoundManager GetParameters()
    {
        return m_Parameters;
    }

    public void EnableMusic(bool value)
    {
        // Stored as 1 or 0 so the choice survives restarts; IsMusicEnabled reads it back.
        PlayerPrefs.SetInt ("MusicEnabled", value ? 1 : 0);

        EnableMusicTemporary (value);
    }

    /// <summary>
    /// Call on character selection it is TEMPORARY
    /// </summary>
    /// <param name="value"></param>
    public void EnableMusicTemporary(bool value)
    {
        // Writes nothing to PlayerPrefs, so the stored setting is unchanged; each
        // AudioMuteController found in loaded scenes gets the new value.
        foreach (var me in GameObject.FindObjectsOfType<AudioMuteController> ()) {
            me.SoundEnabledChanged (value);
        }
    }

    public bool IsMusicEnabled()
    {
        // A missing key defaults to 1, so music counts as enabled until EnableMusic(false) has
        // been called.
        return PlayerPrefs.GetInt ("MusicEnabled", 1) == 1;
    }

    public void Export()
    {
        Debug.Log("Audio export ...");
        m_Parameters.Export(m_AudioShot);
    }

    public void Restore()
    {
        Debug.Log("Audio restore ...");
        m_Parameters.Restore();
    }

    public void SyncSources()
    {
        Debug.Log("Sinchronize sources ...");
        m_Parameters.SyncSources();
    }
}
