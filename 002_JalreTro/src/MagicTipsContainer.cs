/*
 * Plays a chain of tip scenes one after another. Load instantiates every MagicTipsContainerEntity
 * found by Run under the given parent and starts the first one. Update then moves to the next
 * entity each time the current one reports finished. The speed is remembered, so each later entity
 * plays at the last speed that was set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicTipsContainer : AdvancedMonoBehaviour
{

	protected List<MagicTipsContainerEntity> m_Entities = new List<MagicTipsContainerEntity>();
	protected int m_Index;
	protected float m_Time;
	protected float m_Speed = 1;
	public void Load(Transform parent)
	{
		Run<MagicTipsContainerEntity>(e =>
		{
			m_Entities.Add(e);
			e.Load(parent);
		});
		// Load needs at least one entity, since index 0 is played directly.
		m_Index = 0;
		m_Entities[m_Index].Play();
	}

	public void SetSpeed(float speed)
	{
		m_Speed = speed;
		m_Entities[m_Index].SetSpeed(speed);
	}

	/// <summary>
	/// Sum of the default clip lengths at speed 1. For example, clips of 2 s and 3 s give 5.
	/// </summary>
	public float GetLength()
	{
		float l = 0;
		foreach (var item in m_Entities)
		{
			l += item.GetLength();
		}
		return l;
	}

	public void Destruct()
	{
		foreach (var item in m_Entities)
		{
			item.Destruct();
		}
		m_Entities.Clear();
	}

	protected void Update()
	{
		// Once the index passes the last entity, nothing else happens and the last scene stays
		// active.
		if (m_Index < m_Entities.Count)
		{
			if (m_Entities[m_Index].IsFinished())
			{
				m_Index++;
				if (m_Entities.Count > m_Index)
				{
					// The previous scene is hidden only when a next one exists, so the final scene
					// never gets Stop here.
					m_Entities[m_Index - 1].Stop();
					m_Entities[m_Index].Play();
					m_Entities[m_Index].SetSpeed(m_Speed);
				}
			}
		}
	}
}
