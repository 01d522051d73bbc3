/*
 * Instrument props play a looped track through MusicBandAudioClass and spawn their effect only
 * while fully departed into the character's hands. At the same time they switch on the character's
 * instrument behaviour for the music type. On unmount, on disable and while a menu is open, the
 * loop is paused rather than replaced. It resumes on enable or on returning to the game if the
 * parts are still in hand. InstrumentAMMicroSaveData adds an Id and a Path to saved state.
 */
using System;
using UnityEngine;

public enum InstrumentMusicType
{
	None,
	WindSlide,
	WindRotation,
	Snake,
	Juggling,
	VikingDrums,
	BarbarianDrums,
	FakirDrums,
	BirdCicadas,
	Flute,
	Gramofon,
}

[Serializable]
public class InstrumentAMMicroSaveData : StateMicroSaveData
{
	public string Id;
	public string Path;
}

public class InstrumentAM : DepartableAM, InvokeGameGuiInterface
{
	[SerializeField]
	protected InstrumentMusicType m_MusicType;
	[SerializeField]
	protected float m_Panning;

	protected bool m_InGui;
	GameObject m_EffectObject;

	protected MusicBandAudioClass m_Band;

	public InstrumentMusicType GetMusicType()
	{
		return m_MusicType;
	}

	protected override void Awake()
	{
		// Replaces the base Awake without calling it and creates the loop once; later resets swap
		// the loop held inside m_Band.
		m_Band = new MusicBandAudioClass(transform, m_Sound, m_MusicType, m_Panning);
	}

	protected override void PlaySound(CharacterTrigger trigger)
	{
		//nic, hraje to loop
	}

	protected override void PlayParticles(CharacterTrigger trigger)
	{
		//nic, ma to vlastni effect
	}

	public override void OnMountedSilent(CharacterTrigger ct)
	{
		base.OnMountedSilent(ct);
		if (ct.IsInteractable() && IsAllDeparted())
		{
			CharacterBase ch = ct.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<InstrumentDecisionType>().SetOn(true, m_MusicType);
			});

			m_Band.On();
			SetParticles(true);
		}

	}

	public override void OnUnMounted(CharacterTrigger trigger)
	{
		base.OnUnMounted(trigger);
		// Unmount checks only interactivity, not departure, so the band is switched off even if
		// the parts never reached the hands.
		if (trigger.IsInteractable())//when dining with ugly, jugggling mounted and back, true sound
		{
			CharacterBase ch = trigger.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<InstrumentDecisionType>().SetOn(false, m_MusicType);
			});

			m_Band.Off();
			SetParticles(false);
		}
	}

	public override void ResetState()
	{		
		base.ResetState();

		m_Band.ResetState();
		SetParticles(false);

		m_InGui = false;
	}

	public void InvokeGui()
	{
		m_InGui = true;
		m_Band.Off();
		SetParticles(false);
	}

	public void InvokeGame()
	{
		m_InGui = false;
		if (IsAllDeparted())
			m_Band.On();
		if (IsAllDeparted())
			SetParticles(true);
	}

	protected void OnDisable()
	{
		m_Band.Off();
		SetParticles(false);
	}

	protected void OnEnable()
	{
		if (!m_InGui)
		{
			if (IsAllDeparted())
				m_Band.On();
			if (IsAllDeparted())
				SetParticles(true);
		}
	}

	protected void SetParticles(bool p)
	{
		if (!p)
		{
			if (m_EffectObject != null)
			{
				GameObjectHelper.SafeDestroyObject(m_EffectObject);
				m_EffectObject = null;
			}
		}
		else
		{
			if (m_Effect != ParticleEffectType.None && m_EffectObject == null)
			{
				// The effect is parented to this transform at a fixed local offset and turned 180
				// degrees about z.
				m_EffectObject =
					ParticleManager.CreateEffect(m_Effect, new Vector3(-0.487f, -0.068f, -0.1f), Vector3.one, transform);
				m_EffectObject.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			}
		}
	}
}
