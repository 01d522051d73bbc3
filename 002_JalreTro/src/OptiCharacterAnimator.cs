/*
 * Decides whether an Animator runs from three flags (visible, selector and component enabled) plus
 * a countdown in frames. The countdown keeps it running briefly after load, enable or a selector
 * switch-off. Refresh combines these into one on/off state. It records running instances in a
 * static set, switches the Animator, restarts the countdown coroutine and sets the character
 * animator's speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptiCharacterAnimator : InteractableObject {

    [SerializeField]
    public CharacterAnimatorBase m_CAnimator;
    [SerializeField]
    public Animator m_Animator;
    protected bool m_EnabledBySelector = true;
    protected bool m_EnabledByED = true;
    /// <summary>
    /// Starts false, so an unseen character runs only while the countdown lasts.
    /// </summary>
    protected bool m_EnabledByVisual;
    /// <summary>
    /// Static, so it is shared by all instances; holds every instance whose Animator is currently
    /// on.
    /// </summary>
    private static HashSet<OptiCharacterAnimator> m_Count = new HashSet<OptiCharacterAnimator>();
    /// <summary>
    /// Number of frames the countdown lasts after a state change.
    /// </summary>
    protected int m_PrecountValue = 10;
    protected int m_Precount;

    public void EnableBySelector(bool e) {
        m_EnabledBySelector = e;
        if (!e)
            m_Precount = m_PrecountValue;
        Refresh();
    }
    public void EnableByVusuality(bool e) {
        m_EnabledByVisual = e;
        Refresh();
    }
    protected void Refresh() {
        // Running needs the enabled flag and either all three flags or a countdown above zero; for
        // example, an invisible character with m_Precount 4 still animates, while a disabled one
        // never does.
        var e = ((m_EnabledByVisual && m_EnabledBySelector && m_EnabledByED) || m_Precount > 0) && m_EnabledByED;
        
        if (e)
            m_Count.Add(this);
        else
            m_Count.Remove(this);

        EnableInternal(e);

        // Each Refresh during the countdown restarts the coroutine from the current count, and the
        // coroutine calls Refresh again when it reaches zero.
        if (m_Precount > 0)
            if (gameObject.activeSelf && gameObject.activeInHierarchy) {
                StopAllCoroutines();
                StartCoroutine(PrecountMethod());
            }

        if (m_CAnimator != null) {
            if (e) {
                // During the countdown with the selector on, the character animator runs 10 to 30
                // times faster; otherwise it runs at normal speed 1.
                if (m_Precount > 0 && m_EnabledBySelector)
                    m_CAnimator.SetSpeed(Random.Range(10.0f, 30.0f));
                else
                    m_CAnimator.SetSpeed(1.0f);
            }
            else {
                // Speed 0 freezes the character animator while the Animator is off.
                m_CAnimator.SetSpeed(0);
            }
        }
    }
    protected void EnableInternal(bool e) {
        m_Animator.enabled = e;
        if (e) {
            if (m_CAnimator != null) {
                m_CAnimator.enabled = false;
                m_CAnimator.enabled = true;
            }
        }
    }
    /// <summary>
    /// Back to defaults: running, selector on and no countdown; the visibility flag is left as it
    /// is.
    /// </summary>
    public override void ResetState() {
        base.ResetState();
        m_Count.Remove(this);
        EnableInternal(true);
        m_EnabledBySelector = true;
        m_Precount = 0;
        StopAllCoroutines();
    }
    public override void PostLoad() {
        base.PostLoad();

        m_Precount = m_PrecountValue;

        Refresh();
    }
    protected override void OnDestroy() {
        m_Count.Remove(this);
    }
    /// <summary>
    /// Enabling restarts the countdown at m_PrecountValue, so the animator runs for 10 frames even
    /// while unseen.
    /// </summary>
    protected void OnEnable() {
        m_EnabledByED = true;
        m_Precount = m_PrecountValue;
        Refresh();
    }
    protected void OnDisable() {
        m_EnabledByED = false;
        // With the countdown cleared and the enabled flag off, Refresh always turns the animator
        // off.
        m_Precount = 0;
        Refresh();
    }
    /// <summary>
    /// Counts down one step per frame; from 10 it finishes ten frames later, and the final Refresh
    /// turns the animator off unless the flags still allow it.
    /// </summary>
    protected IEnumerator PrecountMethod() {
        while (m_Precount > 0) {
            m_Precount--;
            yield return null;
        }
        Refresh();
    }

}
