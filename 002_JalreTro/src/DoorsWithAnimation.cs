/*
 * A door whose opening and closing is driven by a two-state animation instead of a rotation tween.
 * SetOn always plays the animation. For a change with sound, it also disables every assigned
 * collider and the hidden objects' physics, and plays the open or close sound after m_SoundDelay
 * seconds. The animation-end callback registered in Init then calls RefreshColliders, which
 * enables the opened colliders or the closed one to match m_On. A silent change refreshes at once.
 * Any of the three colliders may be left unassigned, because each is null-checked.
 */
using UnityEngine;

/// <summary>
/// Объект-дверка с анимацией
/// </summary>
public class DoorsWithAnimation : Simple2StateObjectWithActionDown
{
	[SerializeField] protected PhysicsBody m_ColliderClosed;
	[SerializeField] protected PhysicsBody m_ColliderOpened;
	[SerializeField] protected PhysicsBody m_ColliderOpened2;
	[SerializeField] protected SoundType m_OpenSound;
	[SerializeField] protected SoundType m_CloseSound;
	[SerializeField] protected HideCandidates m_HiddenObjects;
	[SerializeField] protected bool m_RightDoor;

	[SerializeField] protected DoubleDoors m_DoubleDoors; // для театра

	[SerializeField] protected OptiTwoStateAnimationController m_Animation;

	protected float m_SoundDelay = 0.0f;

	protected override void Init()
	{
		base.Init();
		// Must be registered before any sounded SetOn, since colliders disabled there come back
		// only through this callback.
		m_Animation.SetAnimationEndMethod(RefreshColliders);
	}

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);

		m_Animation.Play(on, silent);

		if (!silent)
		{
			m_HiddenObjects?.SetState(HideState.NoPhysics);

			if (m_ColliderOpened != null)
			{
				m_ColliderOpened.EnableBy(false, GetHashCode().ToString());
			}
			if(m_ColliderOpened2 != null)
			{
				m_ColliderOpened2.EnableBy(false, GetHashCode().ToString());
			}
			if(m_ColliderClosed != null)
			{
				m_ColliderClosed.EnableBy(false, GetHashCode().ToString());
			}

			SoundManager.Instance.CreateAudio(on ? m_OpenSound : m_CloseSound, m_SoundDelay, false, transform);
		}
		else
		{
			m_HiddenObjects?.SetState(on ? HideState.Normal : HideState.NoVisual);
			RefreshColliders();
		}

		if (m_On)
		{
			m_DoubleDoors?.SetOpenedDoors(m_RightDoor, m_On);
		}
	}

	/// <summary>
	/// Matches the animation-end callback signature; the flag passed in is ignored in favour of
	/// m_On.
	/// </summary>
	protected virtual void RefreshColliders(bool on)
	{
		RefreshColliders();
	}

	protected virtual void RefreshColliders()
	{
		m_HiddenObjects?.SetState(m_On ? HideState.Normal : HideState.NoVisual);

		if (m_ColliderOpened != null)
		{
			m_ColliderOpened.EnableBy(m_On, GetHashCode().ToString());
		}

		if(m_ColliderOpened2 != null)
		{
			m_ColliderOpened2.EnableBy(m_On, GetHashCode().ToString());
		}
		if(m_ColliderClosed != null)
		{
			m_ColliderClosed.EnableBy(!m_On, GetHashCode().ToString());
		}
		

		m_DoubleDoors?.SetOpenedDoors(m_RightDoor, m_On);
	}

	public override void PostLoad()
	{
		base.PostLoad();
		SetOn(m_On, true);
	}

	// мы можем поменять только сам стейт (ну он у нас просто бул), но не состав детей (part of a state)
	public override void ApplyState(StateMicroSaveData data)
	{
		BoolMicroSaveData sData = (BoolMicroSaveData)data;
		m_On = sData.ValueB;
	}
}
