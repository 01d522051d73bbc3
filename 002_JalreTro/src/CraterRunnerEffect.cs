/*
 * A crater button that starts every track runner in m_Runners when pressed and shows the pressed
 * button for m_TurnOffTime seconds before switching back to idle. The pending timer is itself the
 * guard against repeat presses, so the runners start at most once per period.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Класс для кратера - запуск лучей-раннеров
/// </summary>
public class CraterRunnerEffect : InteractableObject
{
	/// <summary>
	/// TrackRunners - скрипты самих лучей
	/// </summary>
	[SerializeField] protected TrackRunners[] m_Runners;
	[SerializeField] protected float m_TurnOffTime = 5f;
	private Coroutine m_Routine;
	
	/// <summary>
	/// кнопки
	/// </summary>
	[SerializeField] protected Transform m_IdleButton;
	[SerializeField] protected Transform m_PressedButton;
	
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		if (m_Routine == null)
		{
			SetEffect(true);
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
		// Only the timer is stopped; the buttons keep their state until the next SetEffect, such
		// as the one in PostLoad.
		if (m_Routine != null)
		{
			StopCoroutine(m_Routine);
			m_Routine = null;
		}
	}

	/// <summary>
	/// переключить кнопки и при включении запустить лучи
	/// </summary>
	/// <param name="e"></param>
	protected void SetEffect(bool e)
	{
		m_IdleButton?.gameObject.SetActive(!e);

		m_PressedButton?.gameObject.SetActive(e);

		if (e)
		{
			foreach (var run in m_Runners)
			{
				run.StartTrackRunners();
			}
		}
	}
	
	public override void PostLoad()
	{
		base.PostLoad();
		SetEffect(false);
	}
}
