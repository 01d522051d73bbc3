/*
 * Plays idle animations one box at a time. It cycles in turn through the boxes allowed to animate,
 * which Init collects and shuffles, and starts the next box once the current one has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class CalendarItemAnimationHandler : MonoBehaviour
{
	[SerializeField]
	protected List<CalendarItemAnimation> m_BoxList = new List<CalendarItemAnimation>();

	private List<CalendarItemAnimation> m_AnimatingBoxList = new List<CalendarItemAnimation>();

	private CalendarItemAnimation m_CurrentAnimating;

	public void Init()
	{
		m_AnimatingBoxList.Clear();
		for (var i = 0; i < m_BoxList.Count; ++i)
		{
			if (m_BoxList[i].CanAnimate())
			{
				m_AnimatingBoxList.Add(m_BoxList[i]);
			}
		}
		m_AnimatingBoxList.Shuffle();
		// The list may have shrunk, and a box that left it (now opened and hidden) is not waited for.
		m_Index = 0;
		if (!m_AnimatingBoxList.Contains(m_CurrentAnimating))
		{
			m_CurrentAnimating = null;
		}
	}

	private int m_Index;
	private float m_AdditionalDelay;
	private void FixedUpdate()
	{
		if (m_CurrentAnimating  == null || !m_CurrentAnimating.IsPlaying())
		{
			m_AdditionalDelay -= Time.fixedDeltaTime;
			if (m_AdditionalDelay <= 0)
			{
				StartAnimation();
			}
		}
	}

	private void StartAnimation()
	{
		if (m_AnimatingBoxList.Count == 0)
		{
			return;
		}

		m_CurrentAnimating = m_AnimatingBoxList[m_Index];
		m_CurrentAnimating.PlayRandom();
		m_Index = (m_Index + 1) % m_AnimatingBoxList.Count;

		if (m_AnimatingBoxList.Count == 1)
		{
			// With a single box, playback waits 2 extra seconds between plays. With more boxes,
			// m_AdditionalDelay stays at or below zero, so the next box starts as soon as the
			// current one ends.
			m_AdditionalDelay = 2;
		}
	}
}
