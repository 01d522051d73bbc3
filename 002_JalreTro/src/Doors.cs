/*
 * Swings a door between a closed and an open yaw and swaps which of two colliders is active. A
 * change made with sound tweens the rotation over half a second, with both colliders and the
 * hidden objects' physics off during the swing. Only when the tween ends does RefreshColliders
 * enable the collider that matches m_On. A silent change snaps the angle and the colliders at
 * once.
 */
using UnityEngine;

/// <summary>
/// Объект-дверка
/// </summary>
public class Doors : Simple2StateObjectWithActionDown
{
	[SerializeField] protected PhysicsBody m_ColliderClosed;
	[SerializeField] protected PhysicsBody m_ColliderOpened;
	[SerializeField] protected float m_TargetAngle;
	[SerializeField] protected float m_InitAngle;
	[SerializeField] protected SoundType m_OpenSound;
	[SerializeField] protected SoundType m_CloseSound;
	[SerializeField] protected HideCandidates m_HiddenObjects;
	[SerializeField] protected bool m_RightDoor;

	[SerializeField] protected DoubleDoors m_DoubleDoors; // для театра
	

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);
		if (!silent)
		{
			m_HiddenObjects?.SetState(HideState.NoPhysics);
			// The key string from GetHashCode is reused in RefreshColliders, so the enable there
			// pairs with this disable.
			m_ColliderOpened.EnableBy(false, GetHashCode().ToString());
			m_ColliderClosed.EnableBy(false, GetHashCode().ToString());
			Vector3 from = new Vector3(0, on ? m_InitAngle : m_TargetAngle,0);
			Vector3 to = new Vector3(0, on ? m_TargetAngle : m_InitAngle,0);
			TweenLocalRotation.Begin(gameObject, 0.5f, from, to, () => { RefreshColliders(); });
			SoundManager.Instance.CreateAudio(on ? m_OpenSound : m_CloseSound, 0.0f, false, transform);
		}
		else
		{
			m_HiddenObjects?.SetState(on ? HideState.Normal : HideState.NoVisual);
			transform.localEulerAngles = new Vector3(0, on ? m_TargetAngle : m_InitAngle,0);
			RefreshColliders();
		}

		// Only opening is reported here; closing reaches m_DoubleDoors through RefreshColliders.
		if (m_On)
		{
			m_DoubleDoors?.SetOpenedDoors(m_RightDoor, m_On);
		}
	}

	protected virtual void RefreshColliders()
	{
		m_HiddenObjects?.SetState(m_On ? HideState.Normal : HideState.NoVisual);
		m_ColliderOpened.EnableBy(m_On, GetHashCode().ToString());
		m_ColliderClosed.EnableBy(!m_On, GetHashCode().ToString());

		m_DoubleDoors?.SetOpenedDoors(m_RightDoor, m_On);
	}

	public override void PostLoad()
	{
		base.PostLoad();
		SetOn(m_On, true);
	}



	/// <summary>
	/// Sets only the flag and moves nothing; the SetOn(m_On, true) in PostLoad is what brings the
	/// angle and colliders in line with it.
	/// </summary>
	public override void ApplyState(StateMicroSaveData data)
	{
		BoolMicroSaveData sData = (BoolMicroSaveData)data;
		m_On = sData.ValueB;
	}
}
