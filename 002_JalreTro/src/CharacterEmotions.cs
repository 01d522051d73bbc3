/*
 * Plays facial expression clips on a character's Animation, with matching sounds, and returns each
 * expression to the default afterwards. Public requests go through PlayExpression, which is
 * refused while an emote decision is active. Play maps Default onto the configured default
 * expression and applies per-expression cooldowns. It starts the clip and schedules a coroutine
 * that plays Default once the sound length has passed. Starting a non-silent expression cancels
 * any pending reset or delayed expression through StopAllCoroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharacterEmotions : InteractableObject
{
	[SerializeField]
	protected Animation m_Animation;
	
	/// <summary>
	/// The requested type before Default is resolved, so it can still hold Default.
	/// </summary>
	protected ExpressionType m_LastType;
	
	protected ExpressionType m_DefaultType;
	
	/// <summary>
	/// Time.time at which each cooldown-limited expression last played.
	/// </summary>
	protected Dictionary<ExpressionType, float> m_CoolDowns = new Dictionary<ExpressionType, float>();
	
	
	public void SetAnimation(Animation a)
	{
		m_Animation = a;
		
		if (m_Animation != null)
		{
			Play(ExpressionType.Default, true, true);
		}
	}
	
	
	
	public virtual void SetDefaultEmotion(ExpressionType type)
	{
		ExpressionType oldDefault = m_DefaultType;
		
		m_DefaultType = type;
		
		// Refreshes the face only if it currently shows the default, so an expression in progress
		// isn't cut off.
		if (m_LastType == ExpressionType.Default || m_LastType == oldDefault)
		{
			PlayExpression(ExpressionType.Default, true, true);
		}
	}
	
	/// <summary>
	/// True while the BehaviourDecisionBase reports its EmoteDecisionType as on; false when either
	/// is absent.
	/// </summary>
	protected virtual bool IsBusy()
	{
		bool result = false;
		
		Run<BehaviourDecisionBase>((d) =>
		{
			EmoteDecisionType emote = d.Get<EmoteDecisionType>();
			
			if (emote != null)
			{
				result = emote.IsOn();
			}
		});
		
		return result;
	}
	
	protected void OnEnable()
	{
		Play(ExpressionType.Default, true, true);
	}
	
	
	
	/// <summary>
	/// Returns the expression's duration, or 0 when refused or when nothing played.
	/// </summary>
	public virtual float PlayExpression(ExpressionType type, bool loop = false, bool silent = false, float time = 1f)
	{
		if (IsBusy())
		{
			return 0f;
		}
		
		return Play(type, loop, silent, time);
	}

	protected virtual Animation GetAnimation()
	{
		return m_Animation;
	}

	protected virtual void PlayAnimation(Animation animation, AnimationClip clip, ExpressionType type)
	{
		animation.Play(clip.name);
	}

	protected virtual float Play(ExpressionType type, bool loop, bool silent, float time = 1f)
	{
		Animation animation = GetAnimation();

		if (animation != null)
		{
			m_LastType = type;

			// Default stops sounds unless silent, then plays whatever m_DefaultType names.
			if (type == ExpressionType.Default)
			{
				if (!silent)
				{
					Run<CharacterSound>((c) =>
					{
						c.StopAllSounds();
					});
				}

				type = m_DefaultType;
			}

			string typeS = type.ToString();

			// Names with an underscore use the clip named by the part before it and always play
			// silently; for example, Neutral_NoSound plays clip Neutral without sound.
			int index = typeS.IndexOf("_");

			if (index >= 0)
			{
				typeS = typeS.Substring(0, index);

				silent = true;
			}

			if (CanPlay(type, silent))
			{
				if (!silent)
				{
					// Cancels a pending reset or delayed expression so they can't override this
					// one.
					StopAllCoroutines();
				}

				AnimationClip clip = GetClipByType(typeS);

				if (clip != null)
				{
					// Silent expressions last one second; otherwise the length comes from the
					// sound that CharacterSound starts.
					float soundLength = 1f;

					if (!silent)
					{
						Run<CharacterSound>((c) =>
						{
							c.StopAllSounds();

							soundLength = c.PlaySound(type, false);
						});
					}

					if (loop)
					{
						// Looping expressions use a delay so large that the reset to Default
						// effectively never runs; a later call has to replace them.
						soundLength = 1.7014117e+38f;
					}

					PlayAnimation(animation, clip, type);

					// The default expression needs no reset, which keeps Default from rescheduling
					// itself forever.
					if (type != m_DefaultType)
					{
						StartCoroutine(ResetExpressionToDefaultMethod(soundLength));
					}

					return soundLength;
				}
			}
		}

		return 0f;
	}

	protected virtual AnimationClip GetClipByType(string typeS)
	{
		return GetAnimation().GetClip(typeS);
	}
	
	/// <summary>
	/// Shows the default face at once and queues the requested expression after the delay. The
	/// expression is re-checked against IsBusy when it fires, and it isn't queued on an inactive
	/// component, because coroutines can't start there.
	/// </summary>
	public void PlayExpressionDelayed(ExpressionType type, float delay = 0f, bool loop = false, bool silent = false)
	{
		if (!IsBusy())
		{
			Play(ExpressionType.Default, loop, silent);
			
			if (isActiveAndEnabled)
			{
				this.StartCoroutine(DelayedExpressionMethod(type, delay, loop, silent));
			}
		}
	}
	
	IEnumerator DelayedExpressionMethod(ExpressionType type, float delay, bool loop, bool silent)
	{
		yield return new WaitForSeconds(delay);
		
		if (!IsBusy())
		{
			Play(type, loop, silent);
		}
	}
	
	protected virtual IEnumerator ResetExpressionToDefaultMethod(float delay)
	{
		yield return new WaitForSeconds(delay);

		Play(ExpressionType.Default, false, false);
	}
	
	public override void ResetState()
	{
		StopAllCoroutines();
		
		ClearCoolDowns();
		
		// After a reset the default becomes the sound-free neutral face.
		m_DefaultType = ExpressionType.Neutral_NoSound;
		
		Play(ExpressionType.Default, true, true);
	}

	protected virtual bool CanPlay(ExpressionType type, bool silent)
	{
		// Silent plays skip cooldowns and don't record a time.
		if (silent)
		{
			return true;
		}

		// These everyday expressions are never cooldown-limited.
		if (type == ExpressionType.Default ||
			type == ExpressionType.Neutral_NoSound ||
			type == ExpressionType.Mad_NoSound ||
			type == ExpressionType.Open ||
			type == ExpressionType.Drink ||
			type == ExpressionType.Eat ||
			type == ExpressionType.Talk)
		{
			return true;
		}

		bool result = false;

		if (!m_CoolDowns.ContainsKey(type))
		{
			result = true;
		}
		else
		{
			// Each other expression may repeat only after more than 10 seconds. If Smile played at
			// t = 5, a request at t = 12 is refused, and one at t = 16 plays and records 16.
			result = (Time.time - m_CoolDowns[type]) > 10f;
		}

		if (result)
		{
			m_CoolDowns[type] = Time.time;
		}

		return result;
	}
	
	public void ClearCoolDowns()
	{
		m_CoolDowns.Clear();
	}
}
