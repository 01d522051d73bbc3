/*
 * Shows a cycle of tips. Each tip is either a looping video clip or an animated prefab scene drawn
 * by a dedicated camera. LoadScene picks the next entry and starts an async load for prefab
 * entries; StartScene then plays it and returns how long to show it. FinishScene turns off the
 * camera and tears the scene down. Only the counter is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class MagicTipsMicroSaveData : StateMicroSaveData
{
    /// <summary>
    /// Holds the m_SceneIndex counter, not a wrapped array index.
    /// </summary>
    public int Image;
}

public class MagicTipsLoad
{
    public int Scene;
    public ResourceRequest Request;
}

public class MagicTips : InteractableObject
{
    [SerializeField]
    protected Transform m_Scene;
    [SerializeField]
    protected string[] m_Scenes;
    [SerializeField]
    protected Camera m_Camera;
    [SerializeField]
    protected float m_DelayTime;
    [SerializeField]
    protected VideoPlayer m_VideoPlayer;

    /// <summary>
    /// Incremented by each LoadScene call and reset to 0 by Init and ResetState; it is taken modulo
    /// the entry count, so the tips wrap around.
    /// </summary>
    protected int m_SceneIndex = 0;
    /// <summary>
    /// The counter value LoadScene chose last; StartScene reads it, so LoadScene must run first.
    /// </summary>
    protected int m_CurSceneIndex = 0;
    protected GameObject m_SceneObject = null;
    protected MagicTipsLoad m_Load;
    protected float m_Speed;
    public void LoadScene()
    {
        m_CurSceneIndex = m_SceneIndex;
        // With 3 entries, counter 4 selects entry 1.
        int curScene = m_CurSceneIndex % m_Scenes.Length;
        m_SceneIndex++;
        // Entries whose name contains "video" play as clips, and every other entry is a prefab
        // scene.
        if (m_Scenes[curScene].Contains("video"))
        {
            m_VideoPlayer.clip = (VideoClip)(Resources.Load("AlvitroTipsVideo/" + m_Scenes[curScene]));
            m_VideoPlayer.isLooping = true;
        }
        else
        {
            m_VideoPlayer.clip = null;
            m_Load = new MagicTipsLoad();
            m_Load.Scene = curScene;
            m_Load.Request = Resources.LoadAsync<GameObject>("MagicTips/" + m_Scenes[curScene]);
        }
    }

    protected override void Init()
    {
        m_Camera.enabled = false;
        m_SceneIndex = 0;
    }

    public override void ResetState()
    {
        base.ResetState();
        m_SceneIndex = 0;
        FinishScene();
    }

    public float StartScene()
    {
        if (m_Scenes[m_CurSceneIndex % m_Scenes.Length].Contains("video"))
        {
            StartCoroutine(VideoPlay());
            // Display time is the clip length plus 0.3 s; playback itself starts after
            // m_DelayTime.
            return (float) m_VideoPlayer.length + 0.3f;
        }
        else
        {
            if (m_SceneObject == null)
            {
                int curScene = m_CurSceneIndex % m_Scenes.Length;

                GameObject prefab = null;
                // The preloaded prefab is used only if it belongs to this same entry and has
                // finished loading; otherwise the prefab is loaded synchronously.
                if (m_Load != null && m_Load.Scene == curScene && m_Load.Request.isDone && m_Load.Request.asset != null)
                {
                    prefab = (GameObject)m_Load.Request.asset;
                }
                else
                {
                    prefab = (GameObject)Resources.Load("MagicTips/" + m_Scenes[curScene], typeof(GameObject));
                }

                m_SceneObject = Instantiate(prefab);
                m_SceneObject.transform.parent = m_Scene;
                GameObjectHelper.Identity(m_SceneObject.transform);
                m_Camera.enabled = true;
            }
            MagicTipsContainer cont = m_SceneObject.GetComponent<MagicTipsContainer>();
            cont.Load(m_Scene);
            m_Speed = 0;
            cont.SetSpeed(0);
            // The scene's own length plus the start delay plus 1.5 s.
            float length = cont.GetLength() + m_DelayTime + 1.5f;
            StartCoroutine(AnimationMethod());
            return length;
        }
    }

    protected IEnumerator VideoPlay()
    {
        yield return new WaitForSeconds(m_DelayTime);
        m_VideoPlayer.Play();
    }

    protected IEnumerator AnimationMethod()
    {
        yield return new WaitForSeconds(m_DelayTime);
        while (true)
        {
            // Speed ramps from 0 to 1 over about one second after the delay and ends at exactly 1.
            m_Speed += Time.deltaTime;
            MagicTipsContainer cont = m_SceneObject.GetComponent<MagicTipsContainer>();
            cont.SetSpeed(m_Speed);
            if (m_Speed >= 1)
            {
                m_Speed = 1;
                cont.SetSpeed(m_Speed);
                break;
            }

            yield return null;
        }
    }

    protected void OnDisable()
    {
        FinishScene();
    }

    public void FinishScene()
    {
        m_Camera.enabled = false;
        StopAllCoroutines();
        m_VideoPlayer.Stop();
        DestructObject();
    }

    protected void DestructObject()
    {
        if (m_SceneObject != null)
        {
            StopAllCoroutines();
            m_SceneObject.GetComponent<MagicTipsContainer>().Destruct();
            Destroy(m_SceneObject);
            m_SceneObject = null;
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new MagicTipsMicroSaveData
        {
            Image = m_SceneIndex
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        MagicTipsMicroSaveData dt = (MagicTipsMicroSaveData)data;
        m_SceneIndex = dt.Image;
    }
}
