/*
 * A button-triggered crater effect. A press while the effect is hidden shows it with the pressed
 * button, plays the impact sound, and starts a timer that hides it after m_TurnOffTime seconds, 5
 * by default. Presses during that time reach only the base handler.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Класс эффектов кратера по нажатию на кнопку
/// </summary>
public class CraterEffects : InteractableObject
{
	[SerializeField] protected GameObject m_Effect;
	[SerializeField] protected float m_TurnOffTime = 5f;
	
	private Coroutine m_Routine;

	/// <summary>
	/// кнопки
	/// </summary>
	[SerializeField] protected Transform m_IdleButton;
	[SerializeField] protected Transform m_PressedButton;


	/// <summary>
	/// Звучок удара о поверхность кратера
	/// </summary>
	[SerializeField] protected SoundType m_SoundFX;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		if (!m_Effect.activeSelf)
		{
			SetEffect(true);
			SoundManager.Instance.CreateAudio(m_SoundFX.m_SoundEnum, 0f, false, transform);
			m_Routine = StartCoroutine(DelayedDisable());
		}

		base.ActionDown(mousePosition, index);
	}

	IEnumerator DelayedDisable()
	{
		yield return new WaitForSeconds(m_TurnOffTime);
		m_Routine = null;
		SetEffect(false);
	}

	private void OnDisable()
	{
		// Stops a pending timer and hides the effect with it, so disabling mid-effect leaves it
		// off with no timer pending.
		if (m_Effect.activeSelf && m_Routine != null)
		{
			StopCoroutine(m_Routine);
			m_Routine = null;
			
			SetEffect(false);
		}
	}

	/// <summary>
	/// включить, выключить эффекты партикла и выключить кнопки
	/// </summary>
	/// <param name="e"></param>
	protected void SetEffect(bool e)
	{
		m_IdleButton?.gameObject.SetActive(!e);
		
		m_PressedButton?.gameObject.SetActive(e);
		
		m_Effect.SetActive(e);
	}

	public override void PostLoad()
	{
		base.PostLoad();
		// Loading always starts with the idle button shown and the effect hidden.
		SetEffect(false);
	}
}
