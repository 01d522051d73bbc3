/*
 * A TV that shows tips. A touch while it is off and not animating starts the tips scene and
 * switches it on, and switching it off plays the stop clip and finishes the scene. A flashing hint
 * shows until the first touch, which a player preference remembers across sessions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopTV : Simple2StateObjectWithActionDown
{
    [SerializeField] protected MagicTips m_MagicTips;
    [SerializeField] protected Animation m_Animator;
    [SerializeField] protected GameObject m_FlashBoard;
    bool tvFlashShow;
    void Start()
    {
        // A missing key reads as 0, so the hint shows until ActionDown stores 1.
        if(PlayerPrefs.GetInt("tvFlashing") == 0)
        {
            tvFlashShow = true;
        }
        else
        {
            tvFlashShow = false;
        }
    }
    void Update()
    {
        if (tvFlashShow)
        {
            // Plays the flash clip in seconds 2, 7, 12 and so on of each minute, calling Play
            // every frame of that second.
            if (DateTime.Now.Second % 5 == 2)
            {
                m_Animator.Play("tvFlashing");
            }
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        if (!m_On && !m_Animator.isPlaying)
        {
            PlayerPrefs.SetInt("tvFlashing", 1);
            tvFlashShow = false;
            m_MagicTips.LoadScene();
            base.ActionDown(mousePosition, index);
        }
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        if (on)
        {
            m_Animator.Play("TvScreen_Start");
            // Silent changes run the clip at 1000 times speed so it ends almost at once.
            m_Animator["TvScreen_Start"].speed = silent ? 1000.0f : 1.0f;
        }
        else
        {
            m_Animator.Play("TvScreen_Stop");
            m_Animator["TvScreen_Stop"].speed = silent ? 1000.0f : 1.0f;

            m_MagicTips.FinishScene();
        }
    }


    protected void Open()
    {
        m_MagicTips.StartScene();

        StartCoroutine(CloseMethod(6.0f));
    }

    protected void OnDisable()
    {
        SetOn(false, true);

        if (SoundManager.Instance != null)
            SoundManager.Instance.DestroyEveryNotLoopedAudio(transform);
    }

    protected System.Collections.IEnumerator CloseMethod(float length)
    {
        yield return new WaitForSeconds(length);

        SetOn(false, false);
    }

    public void PlayEmotion()
    {
    }

    public override void PostLoad()
    {
        SetOn(false, true);
    }
}
