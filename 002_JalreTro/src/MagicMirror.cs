/*
 * Runs a mirror whose curtains open on a tap, start a tip scene and close again, either after the
 * scene's length or on a silent reset. A saved preference drives a flash hint: Start reads it,
 * Update flashes while it is unset, and the first accepted tap saves it. SetOn is the one place
 * where sound, animation speed and scene teardown follow the state.
 */
using System;
using System.Collections;
using UnityEngine;

public class MagicMirror : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected MagicTips m_MagicTips;

    [SerializeField]
    protected Animation m_Animator;

    private bool mirrorFlashShow;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        // Only activate if not on and opening curtains anim had finished
        if (!m_On && !m_Animator.isPlaying)
        {
            // Saving 1 means Start reads a non-zero value on every later run, so the flash hint
            // stays off for good.
            PlayerPrefs.SetInt("mirrorFlash", 1);
            mirrorFlashShow = false;
            m_MagicTips.LoadScene();
            base.ActionDown(mousePosition, index);
        }
    }

    private void Start()
    {
        // GetInt gives 0 for a key never saved, so a fresh install shows the hint.
        if (PlayerPrefs.GetInt("mirrorFlash") == 0)
        {
            mirrorFlashShow = true;
        }
        else
        {
            mirrorFlashShow = false;
        }
    }

    private void Update()
    {
        if (mirrorFlashShow)
        {
            // Uses the wall clock: the flash is requested on every frame during seconds 2, 7, 12
            // and so on of each minute.
            if (DateTime.Now.Second % 5 == 2)
            {
                m_Animator.Play("mirrorFlash");
            }
        }
    }

    // State Methods

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        if (on)
        {
            if (!silent)
            {
                SoundManager.Instance.CreateAudio(CastleSounds.CurtainsOpen, 0.0f, false, this.transform);
            }

            m_Animator.Play("Veidrodis_Open");
            // A speed of 1000 makes a silent change reach the clip's end almost at once; a normal
            // change plays at speed 1.
            m_Animator["Veidrodis_Open"].speed = silent ? 1000.0f : 1.0f;
        }
        else
        {
            if (!silent)
            {
                SoundManager.Instance.CreateAudio(CastleSounds.CurtainsClose, 0.0f, false, this.transform);
            }

            m_Animator.Play("Veidrodis_Closed");
            m_Animator["Veidrodis_Closed"].speed = silent ? 1000.0f : 1.0f;

            m_MagicTips.FinishScene();
        }
    }

    // Functions

    protected void Open()
    {
        float length = m_MagicTips.StartScene();
        StartCoroutine(CloseMethod(length));
    }

    protected void OnDisable()
    {
        // Inverse of visual state values to trigger reset on enable
        SetOn(false, silent: true);

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.DestroyEveryNotLoopedAudio(this.transform);
        }
    }

    protected IEnumerator CloseMethod(float length)
    {
        yield return new WaitForSeconds(length);
        SetOn(false, false);
    }

    #region ANIMATION EVENTS

    public void PlayEmotion()
    {
    }

    public void PlayMagicSound()
    {
        SoundManager.Instance.CreateAudio(CastleSounds.MagicGrow, 0.0f, false, this.transform);
    }

    #endregion

    public override void PostLoad()
    {
        // Inverse of visual state values to trigger reset
        SetOn(false, silent: true);
    }
}
