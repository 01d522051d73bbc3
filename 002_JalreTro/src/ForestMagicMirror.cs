/*
 * Plays a magic tips scene when the mirror is tapped, together with a spider animation and looping
 * audio. The mirror closes itself when the scene's length has passed. Tapping starts MagicTips,
 * and CloseMethod unpauses the loop after one second. When the length ends it calls SetOn(false),
 * which pauses the audio, reverses the animation and finishes the tips. The animation end callback
 * then sends the spider back to IdleGround. A flash animation hints at the mirror until the first
 * tap has been stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;

public class ForestMagicMirror : Simple2StateObjectWithActionDown {
	[SerializeField] protected MagicTips m_MagicTips;
	[SerializeField] protected OptiTwoStateAnimationController m_Animator;
	[SerializeField] protected SpiderDynamicBehaviourModel m_Spider;
	[SerializeField] protected SoundType m_StartAudio;
	[SerializeField] protected SoundType m_EndAudio;
	[SerializeField] protected SoundType m_LoopAudio;

    bool mirrorFlashShow;
    public Animation mirrorFlahAnimation;
	protected AudioElement m_Audio;

	protected override void Init() {
		base.Init();
		m_Animator.SetAnimationEndMethod(AnimationEndMethod);
		m_Audio = SoundManager.Instance.CreateAudioLoop(m_LoopAudio, transform);
	}

	protected void AnimationEndMethod(bool e){
		if (!e) {
			m_Spider.UnLockForced();
			m_Spider.CreatePlacementModel("IdleGround", string.Empty);
		}
	}

	public override void ActionDown(Vector3 mousePosition, int index){
		// Ignored while the mirror is already on, so one scene runs at a time.
		if (!m_On) {
            // Marks the mirror as used; Start reads this key only once, so the flash stops from
            // the next time the object starts.
            PlayerPrefs.SetInt("forestMirrorFlash", 1);

            m_MagicTips.LoadScene();
			Open();
			m_Spider.UnLockForced();
			m_Spider.CreatePlacementModel("Animation", string.Empty);
			base.ActionDown(mousePosition, index);
		}
	}

    private void Start()
    {
        
        if (PlayerPrefs.HasKey("forestMirrorFlash"))
        {
            mirrorFlashShow = false;
        }else
        {
            mirrorFlashShow = true;
        }

    }

    private void Update()
    {
        if (mirrorFlashShow == true)
        {
            // During every frame of a clock second whose value modulo 5 is 2, the flash animation
            // is asked to play.
            if (DateTime.Now.Second %5 == 2)
            {
                mirrorFlahAnimation.Play("forestMirrorFlash");
            }
        } 
    }

    protected override void SetOn(bool on, bool silent) {
        base.SetOn(on, silent);
		if (on) {
			if (!silent) {
				SoundManager.Instance.CreateAudio(m_StartAudio, 0f, false, transform);
			}
			m_Animator.Play(on, silent);
		} else {
			if (!silent) {
				SoundManager.Instance.CreateAudio(m_EndAudio, 0f, false, transform);
			}
			// Closing pauses the loop instead of destroying it; CloseMethod resumes it on the next
			// opening.
			m_Audio?.Pause(true);
			m_Animator.Play(on, silent);
			m_MagicTips.FinishScene();
		}
	}
	
	public void Open(){
		var length = m_MagicTips.StartScene();
		StartCoroutine(CloseMethod(length));
	}

	protected void OnDisable(){
		if (SoundManager.Instance != null) {
			SoundManager.Instance.DestroyEveryNotLoopedAudio(transform);
		}
		m_Audio?.Pause(true);
	}
	
	/// <summary>
	/// Example: a 6 s scene unpauses the loop after 1 s and closes the mirror after a further 5 s.
	/// </summary>
	protected IEnumerator CloseMethod(float length){
		yield return new WaitForSeconds(1f);
		m_Audio?.Pause(false);
		yield return new WaitForSeconds(length - 1f);
		SetOn(false, false);
	}

	public void PlayEmotion(){
		
	}
	
	public void PlayMagicSound(){
		SoundManager.Instance.CreateAudio(CastleSounds.MagicGrow, 0f, false, transform);
	}

    /// <summary>
    /// A loaded mirror always starts closed and silent.
    /// </summary>
    public override void PostLoad() {
        SetOn(false, true);
    }
}
