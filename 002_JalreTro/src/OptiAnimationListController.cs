/*
 * Plays named clips taken from the OptiAnimationListClip components on this object. Each play adds
 * a fresh copy of the clip under a unique name and cross-fades into it. A cleanup coroutine
 * removes and destroys copies that have finished fading out and always keeps the newest one. When
 * only a near-zero-length copy is left, it samples that pose once and disables the Animation to
 * save work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class OptiAnimationListController : OptiAnimationBase {
    
    /// <summary>
    /// Copies currently added to m_Animation, oldest first; the last one is the clip being faded in
    /// and is never dropped by the cleanup.
    /// </summary>
    protected List<AnimationClip> m_Clips = new List<AnimationClip>();
    [SerializeField]
    protected Animation m_Animation;
    [SerializeField]
    protected string m_InitialAnimation;
    /// <summary>
    /// Requested name of the last clip played, used to block repeats of clips marked
    /// DoNotDuplicateInSequence.
    /// </summary>
    protected string m_LastClipName = string.Empty;


    [Button("Export")]
    public void Export(GameObject source) {
        foreach (var clipComponent in gameObject.GetComponents<OptiAnimationListClip>()) {
            clipComponent.Export();
        }
    }
    [Button("Restore")]
    public void Restore(GameObject source) {
        foreach (var clipComponent in gameObject.GetComponents<OptiAnimationListClip>()) {
            clipComponent.Restore();
        }
    }

    /// <summary>
    /// Plays the initial clip with a 0.1 s cross-fade when one is set.
    /// </summary>
    protected void Awake() {
        if (!string.IsNullOrEmpty(m_InitialAnimation))
            Play(m_InitialAnimation, 0.1f);
    }
    /// <summary>
    /// On re-enable, every copy except the newest is removed and destroyed, and the newest is
    /// restarted after Stop.
    /// </summary>
    protected override void OnEnable() {
        StopAllCoroutines();
        if (m_Clips.Count > 0) {
            for(int i = 0; i < (m_Clips.Count - 1); i++) {
                m_Animation.RemoveClip(m_Clips[i]);
                Destroy(m_Clips[i]);
            }
            var lastClip = m_Clips[m_Clips.Count - 1];
            m_Clips.Clear();
            m_Clips.Add(lastClip);
            m_Animation.enabled = true;
            m_Animation.Stop();
            m_Animation.Play(lastClip.name);
            StartCoroutine("UpdateMethod");
        }
    }
    protected void OnDisable() {
        m_Animation.enabled = false;
    }
    public string GetCurClipName() {
        return m_LastClipName;
    }
    /// <summary>
    /// time is the cross-fade duration in seconds. Nothing happens when no component matches
    /// clipName, when its clip cannot be obtained, or when it is marked DoNotDuplicateInSequence
    /// and is already the last one played.
    /// </summary>
    public void Play(string clipName, float time) {
        var nodeClip = GetClip(clipName);
        if (nodeClip != null) {
            if (nodeClip.DoNotDuplicateInSequence && m_LastClipName == nodeClip.m_ClipName)
                return;
            var clip = nodeClip.GetClip();
            if (clip != null) {
                m_LastClipName = clipName;
                // If the Animation was off, the newest copy is restarted first so the cross-fade
                // blends from its pose.
                bool v = m_Animation.enabled;
                m_Animation.enabled = true;
                if (!v && m_Clips.Count > 0) {
                    m_Animation.Stop();
                    m_Animation.Play(m_Clips[m_Clips.Count - 1].name);
                }


                // The cleanup coroutine cannot run while inactive, so old copies are dropped here
                // instead of piling up.
                if (!gameObject.activeInHierarchy) {
                    for (int i = 0; i < m_Clips.Count; i++) {
                        m_Animation.RemoveClip(m_Clips[i]);
                        Destroy(m_Clips[i]);
                    }
                    m_Clips.Clear();
                }

                // Each play uses its own copy, so one source clip can fade out and in at the same
                // time; the hash suffix makes the name unique, for example Walk plus 51234 gives
                // Walk51234.
                var copyClip = Instantiate(clip);
                var name = clipName + copyClip.GetHashCode();
                copyClip.name = name;
                m_Clips.Add(copyClip);
                m_Animation.AddClip(copyClip, name);
                m_Animation.CrossFade(name, time);
                StartCoroutine("UpdateMethod");
            }
        }
    }
    /// <summary>
    /// Searches the clip components on this object in order; the first match on m_ClipName wins,
    /// and the result is null if there is none.
    /// </summary>
    protected OptiAnimationListClip GetClip(string clipName) {
        var clips = GetComponents<OptiAnimationListClip>();
        for (int i = 0; i < clips.Length; i++)
            if (clipName == clips[i].m_ClipName)
                return clips[i];
        return null;
    }
    /// <summary>
    /// Each frame, stopped copies other than the newest are removed until one is left. If that last
    /// copy is almost zero length it is a static pose, so it is sampled once and the Animation is
    /// turned off. Otherwise the loop simply ends and the clip keeps playing.
    /// </summary>
    protected IEnumerator UpdateMethod() {
        while (true) {
            var c = m_Clips.Count;
            if (c == 0)
                break;
            for (int i = c - 1; i >= 0; i--) {
                var clip = m_Clips[i].name;
                // The newest copy is kept even when its state has stopped, so the object holds its
                // last pose.
                if (!m_Animation[clip].enabled && i != m_Clips.Count - 1) {
                    m_Animation.RemoveClip(m_Clips[i]);
                    Destroy(m_Clips[i]);
                    m_Clips.RemoveAt(i);
                }
            }
            c = m_Clips.Count;
            if (c == 1) {
                if (m_Clips[0].length < 0.0001f) {
                    m_Animation.Sample();
                    m_Animation.enabled = false;
                    break;
                } else
                    break;
            }
            else
                yield return null;
        }
        StopCoroutine("UpdateMethod");
    }
    /// <summary>
    /// Length in seconds of the source clip, or 0 when the name is unknown.
    /// </summary>
    public float GetLength(string n) {
        var c = GetClip(n);
        if (c != null)
            return c.GetClip().length;
        return 0;
    }
}
