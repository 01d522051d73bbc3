/*
 * Turns pointer drag motion into a smoothed two-axis drag power for the character animator. Each
 * ActionStay measures the movement since the previous call and keeps the last ten samples per
 * axis. It averages them and eases the stored power toward that average before handing it to
 * CharacterAnimatorBase. ActionDown clears the samples, the last position and the power, and
 * ActionUp zeroes the animator's power only when self release is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDragger : ObjectDragger
{
	/// <summary>
	/// When set, releasing the pointer also resets the animator's drag power to zero.
	/// </summary>
	[SerializeField]
	protected bool m_SelfRelease;
	
	protected Vector2 m_LastPosition;
	
	/// <summary>
	/// Sliding windows of recent per-frame movement samples; AddDragSpeed keeps each at ten entries
	/// or fewer.
	/// </summary>
	protected List<float> m_HorizontalValues = new List<float>();
	protected List<float> m_VertivalValues = new List<float>();
	
	protected Vector2 m_AnimationDragPower;
	
	/// <summary>
	/// Appends until the list holds ten samples, then shifts every entry one slot toward the front
	/// and writes the newest into the last slot, dropping the oldest.
	/// </summary>
	protected void AddDragSpeed(float value, ref List<float> array)
	{
		if (array.Count >= 10)
		{
			for (int i = 0; i < array.Count - 1; ++i)
			{
				array[i] = array[i + 1];
			}
			
			array[9] = value;
		}
		else
		{
			array.Add(value);
		}
	}
	
	protected float GetAvarageDragPower(ref List<float> array)
	{
		float sum = 0f;
		
		for (int i = 0; i < array.Count; ++i)
		{
			sum += array[i];
		}
		
		// An empty list divides by 1, so the average is 0 instead of a division by zero.
		sum /= (array.Count == 0) ? 1f : array.Count;
		
		return sum;
	}
	
	/// <summary>
	/// Only overwrites entries already present; the count stays the same, so an empty list stays
	/// empty.
	/// </summary>
	protected void FillDragSpeed(float value, ref List<float> array)
	{
		for (int i = 0; i < array.Count; ++i)
		{
			array[i] = value;
		}
	}
	
	protected override void Init()
	{
		FillDragSpeed(0f, ref m_HorizontalValues);
		FillDragSpeed(0f, ref m_VertivalValues);
	}
	
	public void Displace(Vector2 displace)
	{
		m_LastPosition += displace;
	}
	
	public override void ActionStay(Vector3 worldPos)
	{
		// A zero last position means no sample yet, so the first call starts from the current
		// point and measures no movement.
		if (m_LastPosition == Vector2.zero)
		{
			m_LastPosition = worldPos;
		}
		
		// Movement is amplified fourfold. The x sign is leftward-positive and is reversed below
		// while the character is flipped, so the power follows the way the character faces.
		float xDifference = (m_LastPosition.x - worldPos.x) * 4f;
		
		Run<FlipObjectDragger>((s) =>
		{
			if (s.GetFlip())
			{
				xDifference = -xDifference;
			}
		});
		
		float yDifference = (worldPos.y - m_LastPosition.y) * 4f;
		
		m_LastPosition = worldPos;
		
		AddDragSpeed(xDifference, ref m_HorizontalValues);
		AddDragSpeed(yDifference, ref m_VertivalValues);
		
		// The power approaches the average at 5 units per second when this frame moved more than
		// 0.3 (after the fourfold gain) and at 2 otherwise. For example, a 0.1 step gives 0.4, so
		// the fast rate applies.
		m_AnimationDragPower.x = Mathf.MoveTowards(m_AnimationDragPower.x, GetAvarageDragPower(ref m_HorizontalValues), Time.deltaTime * ((Mathf.Abs(xDifference) > 0.3f) ? 5f : 2f));
	
		m_AnimationDragPower.y = Mathf.MoveTowards(m_AnimationDragPower.y, GetAvarageDragPower(ref m_VertivalValues), Time.deltaTime * ((Mathf.Abs(yDifference) > 0.3f) ? 5f : 2f));
		
		Run<CharacterAnimatorBase>((c) =>
		{
			c.SetDragPower(m_AnimationDragPower);
		});
	}
	
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		
		StopAllCoroutines();
		
		FillDragSpeed(0f, ref m_HorizontalValues);
		FillDragSpeed(0f, ref m_VertivalValues);
		
		m_LastPosition = Vector2.zero;
		m_AnimationDragPower = Vector2.zero;
	}
	
	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);
		
		if (m_SelfRelease)
		{
			Run<CharacterAnimatorBase>((c) =>
			{
				c.SetDragPower(Vector2.zero);
			});
		}
	}
}
