/*
 * A circle body whose bounding circle is exactly its radius at the transform's position. It
 * answers overlap tests against circles, capsules and polygons, and gives random interior points
 * and its area.
 */
using UnityEngine;
using System;

public class PhysicsSingleCircle : PhysicsBody
{
	protected override void CalcMinMax(out Int2 min, out Int2 max)
	{
		// The bounding radius is re-read from m_Radius on every bounds pass, so SetRadius takes
		// effect through Refresh.
		m_BoundingRadius = m_Radius;

		if (PhysicsBroadphase.Instance != null || transform == null)
		{
            m_BoundingPosition = transform.position;
            Vector2 diff = new Vector2(m_BoundingRadius, m_BoundingRadius);
            var p = (Vector2)m_BoundingPosition;
            min = PhysicsBroadphase.Instance.Convert(p - diff);
            max = PhysicsBroadphase.Instance.Convert(p + diff);
		}
		else
		{
            m_BoundingPosition = Vector3.zero;
            min = max = Int2.zero;
		}
	}

	public void SetRadius(float size)
	{
		m_Radius = size;
		Refresh();
	}

	public float GetRadius()
	{
		return m_Radius;
	}

	public override bool Collides(PhysicsBody z)
	{
		if (base.Collides(z))
		{
			// Two circles count as colliding once the base test passes, with no further check.
			if (z is PhysicsSingleCircle)
			{
				return true;
			}
			else if (z is PhysicsCapsule)
			{
				PhysicsCapsule cap = (PhysicsCapsule)z;
				return PhysicsCollisions.Circle_Capsule((Vector2)m_BoundingPosition, m_Radius, cap.GetPositionA(), cap.GetPositionB(), cap.GetRadius());
			}
			else if (z is PhysicsPolygon)
			{
				PhysicsPolygon pol = (PhysicsPolygon)z;
				Vector2 off = pol.GetOffset();
				// The circle centre is moved into the polygon's outline frame, where its convex
				// pieces are stored.
				return PhysicsCollisions.Circle_Polygon((Vector2)m_BoundingPosition - off, m_Radius, pol.GetPolygons());
			}

			Debug.LogWarning("Collision " + GetType() + " <> " + ((object)z).GetType() + " not implemented");
		}
		return false;
	}

	public override Vector2 GetRandomPoint()
	{
		// A random direction is scaled by a uniform fraction of the radius, so the result always
		// lies within m_Radius of the transform.
		Vector2 a = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
		a = a.normalized * UnityEngine.Random.Range(0.0f, 1.0f) * m_Radius;
		return (Vector2)transform.position + a;
	}

	public override float GetArea()
	{
		return Mathf.PI * m_Radius * m_Radius;
	}

	[SerializeField]
	protected float m_Radius;
}
