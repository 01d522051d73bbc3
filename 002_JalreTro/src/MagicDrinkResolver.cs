/*
 * Runs the effect of a drink on the character it is attached to over 2.5 seconds: an intro
 * achievement and looping sound start, the character reacts after one second, and at the end a
 * magic drink converts the character to a magic animal or back. The component then removes itself,
 * and OnDestroy ends the intro achievement and sound.
 */
using UnityEngine;

public class MagicDrinkResolver : AdvancedMonoBehaviour
{
	protected LiquidParameters m_LastParameters;
	protected float m_Time = 0.0f;

	protected AchievementEntity m_Intro;
	protected AudioElement m_IntroAudio;

	protected void Awake()
	{
		m_IntroAudio = SoundManager.Instance.CreateAudioLoop(ForestSounds.Floor2.ConvertionIntro, transform, true, new PauseStopTime(2.0f));
	}

	public void Resolve(LiquidParameters parameters)
	{
		m_LastParameters = parameters;
		// Calling again restarts the countdown; before any call the timer is 0, so the first
		// FixedUpdate ends the component.
		m_Time = 2.5f;

		if (parameters == null)
		{
			SelfDestruction();
			return;
		}

		if (m_Intro == null)
		{
			RunChildsObjectScope<AchievementMarker>(m =>
				{
					m_Intro = m.StartAchievement(AchievementType.MagicConvertionIntro, 0.0f);
					m_IntroAudio.Pause(false);
				});
		}
	}

	protected void FixedUpdate()
	{
		float tt = m_Time;
		m_Time -= Time.fixedDeltaTime;

		// Fires only on the step that crosses 1.5, one second after Resolve.
		if (tt > 1.5f && m_Time <= 1.5f && m_LastParameters is MagicLiquidParameters)
		{
			MagicLiquidParameters mlp = (MagicLiquidParameters)m_LastParameters;
			Run<CharacterEmotions>(e =>
					{
						e.ClearCoolDowns();
						e.PlayExpression(mlp.Type >= 0 ? ExpressionType.PositiveDrink : ExpressionType.SucessWash, false, false, 1.0f);
					});
		}

		if (m_Time <= 0.0f)
		{

			if (m_LastParameters is MagicLiquidParameters)
			{
				MagicLiquidParameters mlp = (MagicLiquidParameters)m_LastParameters;

				var character = GetComponent<CharacterBase>();
				if (character != null)
				{
					DynamicObject p = null;
					if (mlp.Type >= 0)
					{
						p = character.DoConvertToMagicAnimalIfPossible(mlp);
					}
					else
					{
						p = character.DoConvertCharacterBackIfPossible();
					}

					HintsManager.Instance.FinalizeKey("CharToAnimal");
					HintsManager.Instance.FinalizeKey("AnimalToChar");

					if (p != null)
					{
						p.RunChildsObjectScope<AchievementMarker>(m => m.StartAchievement(AchievementType.MagicConvertionOutro, 0.0f));
						RunChildsObjectScope<AchievementMarker>(m => m.StartAchievement(AchievementType.MagicConvertionOutro, 0.0f));

						// A successful conversion destroys the whole game object, not just this
						// component.
						GameObjectHelper.SafeDestroyObject(this.gameObject);
					}
				}
			}
			SelfDestruction();
		}
		else
		{
			float a = 0.7f;
			float v = 0.5f;
			if (m_Time < a)
			{
				// Volume stays at 0.5, then rises linearly to 1 over the last 0.7 s; with 0.35 s
				// left it is 0.75.
				v += (1.0f - v) * (a - m_Time) / a;
			}
			m_IntroAudio.SetParameter(new Volume(v));
		}
	}

	public void SelfDestruction()
	{
		DestroyImmediate(this);
	}

	protected void OnDestroy()
	{
		if (m_Intro != null)
		{
			m_Intro.Kill();
			m_Intro = null;
		}
		m_IntroAudio.Stop();
	}
}
