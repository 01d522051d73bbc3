/*
 * Holds a circular zone, the square of broadphase cells it covers, and two sets of bodies a caller
 * fills and swaps to compare this step's active bodies with the last. The cell range is recomputed
 * whenever the centre or values change, so PhysicsBroadphase.Instance must exist before
 * construction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PhysicsSimulationZone
{
	public PhysicsSimulationZone(Vector2 pos, float radius, PhysicsBodyType type)
	{
		SetValues(pos, radius, type);
	}

	public void SetValues(Vector2 pos, float radius, PhysicsBodyType type)
	{
		m_Type = type;
		m_Center = pos;
		m_Radius = radius;
		// The cell range covers the square around the circle, from centre minus radius to centre
		// plus radius on both axes.
		Vector2 dial = new Vector2(radius, radius);
		m_MinI2 = PhysicsBroadphase.Instance.Convert(m_Center - dial);
		m_MaxI2 = PhysicsBroadphase.Instance.Convert(m_Center + dial);
	}

	public void SetPosition(Vector2 pos)
	{
		m_Center = pos;
		Vector2 dial = new Vector2(m_Radius, m_Radius);
		m_MinI2 = PhysicsBroadphase.Instance.Convert(m_Center - dial);
		m_MaxI2 = PhysicsBroadphase.Instance.Convert(m_Center + dial);
	}

	public Int2 GetMin()
	{
		return m_MinI2;
	}

	public Int2 GetMax()
	{
		return m_MaxI2;
	}

	public PhysicsBodyType GetBodyType()
	{
		return m_Type;
	}

	public HashSet<PhysicsBody> GetNewactivities()
	{
		return m_NewActives;
	}

	public HashSet<PhysicsBody> GetOldActivities()
	{
		return m_OldActives;
	}

    /// <summary>
    /// Swapping keeps both sets without copying. Nothing here clears the new set, so a caller must
    /// empty it before refilling.
    /// </summary>
    public void SwapActivities()
    {
        var n = m_OldActives;
        m_OldActives = m_NewActives;
        m_NewActives = n;
    }

	public Vector2 GetCenter()
	{
		return m_Center;
	}

	public float GetRadius()
	{
		return m_Radius;
	}

	protected PhysicsBodyType m_Type;
	protected Vector2 m_Center;
	protected float m_Radius;
	protected Int2 m_MinI2;
	protected Int2 m_MaxI2;
    protected HashSet<PhysicsBody> m_OldActives = new HashSet<PhysicsBody>();
    protected HashSet<PhysicsBody> m_NewActives = new HashSet<PhysicsBody>();
}
