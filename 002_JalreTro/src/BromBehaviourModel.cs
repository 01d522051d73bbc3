/*
 * Armadillo behaviour built on the inertion leviathan model. Switching fly mode pauses or resumes
 * a looping fly sound and plays the active or passive animation. In flight the rotator aims at -15
 * degrees. When m_FloatViaCode is set, the model also bobs while flying.
 */
using UnityEngine;

/// <summary>
/// Класс-поведение Скейтборда-броненосца
/// </summary>
public class BromBehaviourModel : LeviathanInertionBehaviourModel
{
	[SerializeField] protected BromAnimController m_AnimController;
	[SerializeField] protected bool m_FloatViaCode;
	[SerializeField] protected SoundType m_StartFlyAudioType;
	[SerializeField] protected SoundType m_FlyAudioType;
	protected AudioElement m_FlyAudio;

	public BromBehaviourModel()
	{
		Add("InputDown", typeof(BromDragPlacementModel));
		Add("PostDrag", typeof(BromPostDragPlacementModel));
		Add("Gravity", typeof(BromGravityPlacementModel));
		Add("Idle", typeof(BromWorkingIdlePlacementModel));
		Add("IdleGround", typeof(BromIdleGroundPlacementModel));
		Add("UnMountForced", typeof(BromUnmountForcedPlacementModel));
	}

	protected override void Init()
	{
		base.Init();
		
		m_FlyAudio = SoundManager.Instance.CreateAudioLoop(m_FlyAudioType, transform);
	}

	public bool GetFloatBool()
	{
		return m_FloatViaCode;
	}

	public BromAnimController GetBromAnimationController()
	{
		return m_AnimController;
	}

	
	public void StartFly()
	{
		SoundManager.Instance.CreateAudio(m_StartFlyAudioType, 0f, false, transform);
	}

	public override void SetFlyMode(bool f)
	{
		base.SetFlyMode(f);
		// Set before pausing: 1 when taking off, 0.3 when landing.
		m_FlyAudio.SetParameter(new PauseStopTime(f ? 1f : 0.3f));
		m_FlyAudio.Pause(!f);
		if (f)
		{
			m_AnimController.StartAnim();
		}
		else
		{
			m_AnimController.StopAnim();
		}
	}

	/// <summary>
	/// В полёте целевой угол поворота - минус 15 градусов
	/// </summary>
	protected override void UpdateRotatorAngle()
	{
		if (m_RotatorTransform != null)
		{
			m_AngleTarget = m_Fly ? -15 : 0;
		}
	}

	/// <summary>
	/// Покачивание модели в полёте
	/// </summary>
	protected override void UpdateModelPosition()
	{
		if (m_FloatViaCode)
		{
			// Moves at 2 per second, upward only while flying and not pressed, so a full fade in
			// or out takes half a second.
			m_FlyFactor += (m_Fly && !m_Pressed ? 1 : -1) * Time.deltaTime * 2;
			m_FlyFactor = Mathf.Clamp01(m_FlyFactor);
	
			float borderFactor = 0.5f + 0.5f * Mathf.Sin(2.5f * Time.time + m_RandomizationTime);
	
			// borderFactor runs from 0 to 1, so the offset peaks at 0.3 units at full fly factor
			// and is 0 when the fly factor reaches 0.
			Vector3 newPosition = new Vector3(0,borderFactor * 0.3f * m_FlyFactor, 0);
			m_ModelTransform.localPosition = newPosition;
		}
	}
}
