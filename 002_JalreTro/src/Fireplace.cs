/*
 * A fireplace with fire levels 1 to 3. Each delivery by a character tagged Malka raises the level
 * by one, and FixedUpdate lowers it by one once ten seconds have passed since the last change.
 * ChangeFireLevel stamps when the level began and hands the intensity (level - 1) to
 * SetIntensityLevelVisual, which maps it to flame emission, flame size, sparks and the paused or
 * playing fire loop. Level and timestamp are saved only while the fire is lit.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Сохраняемое состояние камина
/// </summary>
public class FirePlaceMicroSaveData : StateMicroSaveData
{
	public float TimeStamp;
	public int Level;
}

/// <summary>
/// Объект-камин
/// </summary>
public class Fireplace : InteractableObject
{
	[SerializeField] protected ParticleSystem m_MainFire;
	[SerializeField] protected ParticleSystem m_Sparks;

	private int m_FireLevel = 1;
	private float m_LevelTimestamp = 0;
	private float m_LevelDuration = 10;

	protected AudioElement m_Audio;

	protected override void Init()
	{
		base.Init();
		
		m_Audio = SoundManager.Instance.CreateAudioLoop(CastleSounds.FireLoop, transform, true, new AudioParameter[] { new PauseStopTime(1.5f) });
		ChangeFireLevel(1);
	}

	void FixedUpdate()
	{
		// Example: a level set to 3 at time 0 drops to 2 just after 10 s and to 1 just after 20 s;
		// at level 1 the call with 0 is ignored.
		if (Time.time - m_LevelDuration > m_LevelTimestamp)
		{
			ChangeFireLevel(m_FireLevel - 1);
		}
	}

	/// <summary>
	/// <inheritdoc />
	/// Включается при событии - малка взаимодействует с огнём - и она приносит еще топлива
	/// </summary>
	/// <param name="p"></param>
	/// <param name="pInitiator"></param>
	public override void ColliderInteractsOnActionUp(PhysicsBody p, bool pInitiator)
	{
		if (pInitiator)
		{
			DynamicObject dm = p.GetRoot().GetComponent<DynamicObject>();
			if (dm != null && dm.CompareTag("Malka"))
			{
				AddInteraction(dm, this, () =>
				{
					dm.Run<BehaviourModelBase>((BehaviourModelBase bModel) =>
					{
						bModel.CreatePlacementModel("ShrinkDestroy", string.Empty, new StandardMoveShrinkDestroyPlacementModelParams(transform));
						ChangeFireLevel(m_FireLevel +1);
					});
				},transform.position.z);
			}
		}
	}

	protected virtual void ChangeFireLevel(int level)
	{
		// Out-of-range levels, such as 4 from an extra delivery or 0 from decay, change nothing,
		// the timestamp included.
		if (level >= 1 && level <= 3)
		{
			m_FireLevel = level;
			m_LevelTimestamp = Time.time;
			// теперь требуется перенастроить эффекты
			SetIntensityLevelVisual(m_FireLevel - 1);
		}
	}

	/// <summary>
	/// Intensity 0 is unlit, 1 burning and 2 blazing (fire levels 1 to 3). Stoves and ovens
	/// extend this to heat their burners.
	/// </summary>
	protected virtual void SetIntensityLevelVisual(int level)
	{
		m_MainFire.EnableEmission(level > 0);
		m_MainFire.SetStartSize(level > 1 ? 0.6f : 0.4f, level > 1 ? 0.8f : 0.6f);
		m_Sparks.EnableEmission(level > 0);
		if (m_Audio != null)
		{
			m_Audio.Pause(level < 1);
		}
	}



	public override StateMicroSaveData GetState()
	{
		bool factor1 = m_FireLevel > 1;
		if (factor1)
		{
			return new FirePlaceMicroSaveData(){Level = m_FireLevel, TimeStamp = m_LevelTimestamp};
		}
		// Level 1 is the unlit state, so nothing is saved for it.
		return null;
	}

	public override void ResetState() // выключает камин
	{
		ChangeFireLevel(1);
		m_Audio.Pause(true);
	}


	

	public override void ApplyState(StateMicroSaveData data)
	{
		if (data is FirePlaceMicroSaveData)
		{
			FirePlaceMicroSaveData sData = (FirePlaceMicroSaveData)data;
			ChangeFireLevel(sData.Level);
			// Restored after ChangeFireLevel, which stamps the current time and would otherwise
			// restart the ten-second countdown.
			m_LevelTimestamp = sData.TimeStamp;
		}
	}
}
