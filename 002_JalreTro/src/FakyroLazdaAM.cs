/*
 * Runs a fire torch. Once all its parts sit in the character's hands, it lights the steady flame
 * particles and turns on the character's fakir behaviour; on unmount it turns them off, resets the
 * expression and stops one-shot sounds. Animation key frames drive each blast: open plays a sound
 * and an expression, blow starts the moving flames, and blow end stops them. While a menu is open,
 * key frames are ignored and all fire is off. Returning to the game relights the steady flame only
 * if the parts are still in hand.
 */
using UnityEngine;

public class FakyroLazdaAM : DepartableAM, InvokeGameGuiInterface
{
	[SerializeField]
	protected Transform m_StableParticles;
	[SerializeField]
	protected Transform m_DynamicParticles;

	protected bool m_InGui;

	public override void OnMountedSilent(CharacterTrigger ct)
	{
		base.OnMountedSilent(ct);
		if (IsAllDeparted())
		{
			SetFire(true);
			CharacterBase ch = ct.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<FakirDecisionType>().SetOn(true);
			});
		}		
	}

	public override void OnUnMounted(CharacterTrigger ct)
	{
		// Checked before base.OnUnMounted, because that call sends the parts back and would make
		// IsAllDeparted false.
		if (IsAllDeparted())
		{
			m_MountTriggerParent.GetParentCharacter().Run<CharacterEmotions>((CharacterEmotions e) =>
			{
				e.PlayExpression(ExpressionType.Neutral_NoSound, false, false);
			});
			SetFire(false);
			CharacterBase ch = ct.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<FakirDecisionType>().SetOn(false);
			});
			SoundManager.Instance.StopEveryNotLoopedAudio(transform);
		}
		base.OnUnMounted(ct);
	}

	protected override void Init()
	{
		base.Init();
		SetFire(false);
	}

	public override void ResetState()
	{
		base.ResetState();

		SetFire(false);
		StaticRunChilds<ParticleSystem>(m_DynamicParticles,
			(ParticleSystem s) =>
		{
			s.EnableEmission(false);
		});

		m_InGui = false;
	}

	/// <summary>
	/// On re-enable, the steady flame is lit again only if the parts are still in hand.
	/// </summary>
	protected void OnEnable()
	{
		SetFire(IsAllDeparted());
	}

	/// <summary>
	/// Turning on lights only the steady particles and leaves the blast particles to key frames;
	/// turning off clears both sets.
	/// </summary>
	protected void SetFire(bool e)
	{		
		StaticRunChilds<ParticleSystem>(m_StableParticles,
			(ParticleSystem s) =>
		{
			s.EnableEmission(e);
		});

		if (!e)
		{
			StaticRunChilds<ParticleSystem>(m_DynamicParticles,
			(ParticleSystem s) =>
			{
				s.EnableEmission(e);
			});
		}
	}

	public override void AnimationKeyFrame(string key)
	{
		if (IsAllDeparted() && !m_InGui)
		{
			if (key == "FakyrOpen")
			{
				SoundManager.Instance.CreateAudio(CastleSounds.Floor2.OpenFlames, 0f, false, transform, true);
				m_MountTriggerParent.GetParentCharacter().Run<CharacterEmotions>((CharacterEmotions e) =>
				{
					e.PlayExpression(ExpressionType.Open, false, true, 2f);
				});
				StaticRunChilds<ParticleSystem>(m_DynamicParticles,
				(ParticleSystem s) =>
				{
					s.EnableEmission(false);
				});
			}
			if (key == "FakyrBlow")
			{
				StaticRunChilds<ParticleSystem>(m_DynamicParticles,
					(ParticleSystem s) =>
				{
					s.EnableEmission(true);
				});

				SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BlowFlames, 0f, false, transform, true);
				m_MountTriggerParent.GetParentCharacter().Run<CharacterEmotions>((CharacterEmotions e) =>
				{
					e.PlayExpression(ExpressionType.Drink, false, true, 1.5f);
				});
			}
			if (key == "FakyrBlowEnd")
			{
				StaticRunChilds<ParticleSystem>(m_DynamicParticles,
					(ParticleSystem s) =>
				{
					s.EnableEmission(false);
				});
			}
		}
	}
	
	public void InvokeGui()
	{
		m_InGui = true;
		SetFire(false);
		StaticRunChilds<ParticleSystem>(m_DynamicParticles,
					(ParticleSystem s) =>
				{
					s.EnableEmission(false);
				});
	}

	public void InvokeGame()
	{
		m_InGui = false;
		SetFire(IsAllDeparted());
	}
}
