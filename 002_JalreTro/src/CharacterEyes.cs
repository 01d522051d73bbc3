/*
 * Drives eye visibility by activating exactly one child of the eyes transform. Child 0 is open
 * eyes, child 1 closed, and children 2 to 4 are specific poses. In Auto state, FixedUpdate counts
 * down a timer, and NextFrame alternates between open and closed to make the eyes blink. SetEyes
 * rebuilds the child list when the eyes object is replaced.
 */
using UnityEngine;
using System;

public class CharacterEyes : InteractableObject
{
	[SerializeField]
	protected Transform m_Eyes;
	
	/// <summary>
	/// Only Auto state runs the blink timer; all other states hold a fixed child.
	/// </summary>
	protected CharacterEyesState m_State;
	
	/// <summary>
	/// Current blink phase, 0 open or 1 closed, and the seconds left in it.
	/// </summary>
	protected int m_Frame;
	protected float m_Time;
	
	protected Transform[] m_Transforms;
	
	public void SetEyes(Transform e)
	{
		m_Eyes = e;
		
		if (m_Eyes != null)
		{
			m_Transforms = m_Eyes.GetChildTransforms();
			SetAnimationState(CharacterEyesState.Auto);
		}
		FixEyes();
	}
	
	protected override void Init()
	{
		SetEyes(m_Eyes);
	}
	
	protected void FixEyes()
	{
		// A missing list or any destroyed child empties the list, so all the loops below do
		// nothing instead of touching a dead transform.
		if (m_Transforms == null)
		{
			m_Transforms = new Transform[0];
		}
		
		bool needFix = false;
		
		for (int i = 0; i < m_Transforms.Length; ++i)
		{
			if (m_Transforms[i] == null)
			{
				needFix = true;
			}
		}
		
		if (needFix)
		{
			m_Transforms = new Transform[0];
		}
		
	}
	
	public void SetAnimationState(CharacterEyesState s)
	{
		m_State = s;
		
		FixEyes();
		
		switch (s)
		{
			case CharacterEyesState.Closed:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 1);
				}
				break;
			case CharacterEyesState.Auto:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 0);
				}
				
				// Opens the eyes and then advances the blink cycle, which also draws a fresh
				// timer.
				NextFrame();
				break;
			case CharacterEyesState.Opened:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 0);
				}
				break;
			case CharacterEyesState.Specific1:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 2);
				}
				break;
			case CharacterEyesState.Specific2:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 3);
				}
				break;
			case CharacterEyesState.Specific3:
				for (int i = 0; i < m_Transforms.Length; ++i)
				{
					m_Transforms[i].gameObject.SetActive(i == 4);
				}
				break;
		}
	}
	
	/// <summary>
	/// Advances the blink frame before switching back to Auto, so the timer is refreshed and the
	/// eyes leave a fixed pose straight away.
	/// </summary>
	public void ContinueAuto()
	{
		NextFrame();	
		
		m_State = CharacterEyesState.Auto;
	}
	
	protected void NextFrame()
	{
		FixEyes();
		
		// Alternates between 0 and 1. The open phase holds for 1 to 6 seconds and the closed phase
		// for 0.1 to 0.25 seconds, which gives a quick blink between long open spans.
		m_Frame = (m_Frame + 1) % 2;
		
		if (m_Frame == 0)
		{
			m_Time = UnityEngine.Random.Range(1f, 6f);
		}
		else
		{
			m_Time = UnityEngine.Random.Range(0.1f, 0.25f);
		}
		
		for (int i = 0; i < m_Transforms.Length; ++i)
		{
			m_Transforms[i].gameObject.SetActive(i == m_Frame);
		}
	}
	
	protected void FixedUpdate()
	{
		if (m_State == CharacterEyesState.Auto)
		{
			// Uses the fixed timestep because the countdown runs in FixedUpdate.
			m_Time -= Time.fixedDeltaTime;
			
			if (m_Time < 0f)
			{
				NextFrame();
			}
		}
	}
	
	public override void ResetState()
	{
		base.ResetState();
		
		SetAnimationState(CharacterEyesState.Auto);		
	}
}
