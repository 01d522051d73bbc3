/*
 * Turns a 2D polygon or box collider into a world-space outline, splits it into convex pieces and
 * fits a bounding circle around it. The broadphase files the body by that circle, and the narrow
 * phase tests points, circles, capsules and other polygons against the convex pieces. Init runs
 * ConvertPolygon before the base setup, so the points, pieces and radius exist before the body is
 * first placed. Collision queries move the other shape into the outline's frame by subtracting
 * GetOffset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PhysicsPolygon : PhysicsBody
{
	protected override void Init()
	{
        ConvertPolygon();
        base.Init();
	}

	public void SetCollider(Collider2D c)
    {
        m_Collider = c;
    }

    public virtual void ConvertPolygon()
    {
        // The body is disabled during the rebuild, so the tracking flag and type are saved first.
        // Tracking is restarted with the same type afterwards only if it was on before.
        bool old = m_CollisionTracking;
        var type = m_CollisionTrackingType;

        // The "rebuild" reason is paired with EnableBy(true, "rebuild") after the new shape is in
        // place.
        this.EnableBy(false, "rebuild");

        List<Vector2> result = new List<Vector2>();

        {
            if (m_Collider is PolygonCollider2D)
            {
                // Polygon points are local to the collider's own transform and shifted by its offset.
                // A Vector2 widens to w = 0, so the matrix applies rotation and scale but not
                // translation, as MultiplyVector does for the box.
                var t = m_Collider.transform.localToWorldMatrix;

                Vector2[] points = ((PolygonCollider2D)m_Collider).points;

                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = t * (points[i] + m_Collider.offset);
                }

                result.AddRange(points);

            }
            else if (m_Collider is BoxCollider2D)
            {
                var boxCollider = (BoxCollider2D)m_Collider;

                // A box becomes four corners around its offset: bottom-left, top-left, top-right,
                // bottom-right. For example, size (2,1) with offset (0,0) gives (-1,-0.5),
                // (-1,0.5), (1,0.5), (1,-0.5).
                Vector2 extents = 0.5f * boxCollider.size;
                Vector2 offset = boxCollider.offset;
                result.Add(-extents + offset);
                result.Add(new Vector2(-extents.x, extents.y) + offset);
                result.Add(extents + offset);
                result.Add(new Vector2(extents.x, -extents.y) + offset);

                // Box corners use the root object's matrix through MultiplyVector, which applies
                // rotation and scale but not translation.
                Matrix4x4 m = GetRoot().transform.localToWorldMatrix;
                for (int i = 0; i < result.Count; i++)
                {
                    result[i] = m.MultiplyVector(result[i]);
                }
            }
        }

        // Both the convex split and the bounding circle read m_Points, so it must be assigned
        // before either runs.
        m_Points = result.ToArray();
        DecomposePolygon();
        CalcRadius();

        this.EnableBy(true, "rebuild");

        if (old)
        {
            StartCollisionTracking(type);
        }
    }

    protected void DecomposePolygon()
	{
		// If the partition throws, the root's parent name is logged and m_Polugons keeps its
		// earlier pieces.
		try
		{
			List<List<Vector2>> convex = BayazitDecomposer.ConvexPartition(m_Points.ToList());
			m_Polugons = new PolygonConvex[convex.Count];
			for (int i = 0; i < convex.Count; i++)
			{
				m_Polugons[i] = new PolygonConvex();
				m_Polugons[i].Points = convex[i].ToArray();
			}
		}
		catch (Exception)
		{
			Debug.LogError(GetRoot().transform.parent.name);
		}
	}

	/// <summary>
	/// Fits an enclosing circle in two passes. It starts from the wider of the x-extreme and
	/// y-extreme point pairs, then grows the circle for every point that lies outside it. Example:
	/// radius 1 at (0,0) and a point 3 along +x gives radius 0.5*(1+3)=2 and a centre moved by
	/// (3-2)/3 of that vector to (1,0). The new circle then touches both the old far side and the
	/// point.
	/// </summary>
	protected void CalcRadius()
	{
		// Get axis-aligned bounding box
		Vector2 minX = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 maxX = new Vector2(float.MinValue, float.MinValue);
		Vector2 minY = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 maxY = new Vector2(float.MinValue, float.MinValue);
		for (int i = 0; i < m_Points.Length; i++)
		{
			if (m_Points[i].x < minX.x)
			{
				minX = m_Points[i];
			}
			if (m_Points[i].x > maxX.x)
			{
				maxX = m_Points[i];
			}
			if (m_Points[i].y < minY.y)
			{
				minY = m_Points[i];
			}
			if (m_Points[i].y > maxY.y)
			{
				maxY = m_Points[i];
			}
		}
		// Choose longest diameter
		Vector2 v1 = maxX - minX;
		Vector2 v2 = maxY - minY;
		Vector2 center;
		float radius;
		float sqMag1 = v1.sqrMagnitude;
		float sqMag2 = v2.sqrMagnitude;
		if (sqMag1 >= sqMag2)
		{
			center = minX + 0.5f * v1;
			// From here `radius` holds the squared radius; only m_BoundingRadius is a real length.
			radius = (maxX - center).sqrMagnitude;
		}
		else
		{
			center = minY + 0.5f * v2;
			radius = (maxY - center).sqrMagnitude;
		}
		m_BoundingRadius = Mathf.Sqrt(radius);
		// Add points
		for (int i = 0; i < m_Points.Length; i++)
		{
			Vector2 d = m_Points[i] - center;
			float sqMag = d.sqrMagnitude;
			if (sqMag > radius)
			{
				float mag = Mathf.Sqrt(sqMag);
				m_BoundingRadius = 0.5f * (m_BoundingRadius + mag);
				radius = m_BoundingRadius * m_BoundingRadius;
				center += ((mag - m_BoundingRadius) / mag) * d;
			}
		}
		// m_Offset is the circle centre in the same frame the points were built in.
		m_Offset = center;
	}

	protected override void CalcMinMax(out Int2 min, out Int2 max)
	{
		// The bounding centre follows the transform's current position, while m_Offset stays as it
		// was built.
		m_BoundingPosition = transform.position + (Vector3)m_Offset;

		Vector2 diff = new Vector2(m_BoundingRadius, m_BoundingRadius);

		// Without a broadphase the cell range collapses to the zero cell.
		if (PhysicsBroadphase.Instance != null)
		{
			min = PhysicsBroadphase.Instance.Convert((Vector2)m_BoundingPosition - diff);
			max = PhysicsBroadphase.Instance.Convert((Vector2)m_BoundingPosition + diff);
		}
		else
		{
			min = max = Int2.zero;
		}
	}

	public override bool Collides(Vector2 pos)
	{
		// The cheaper base test runs first; only then is the point shifted into the outline's
		// frame and tested against the convex pieces.
		if (base.Collides(pos))
		{
			pos = pos - GetOffset();

			return PhysicsCollisions.Polygon_Ray(m_Polugons, pos);
		}
		return false;
	}

	public override bool Collides(PhysicsBody z)
	{
		// Each supported pair shifts the other shape into this outline's frame; a polygon pair
		// passes both offsets instead. Unsupported body types log a warning and count as no
		// contact.
		if (base.Collides(z))
		{
			base.Collides(z);

			if (z is PhysicsSingleCircle)
			{
				PhysicsSingleCircle cir = (PhysicsSingleCircle)z;
				Vector2 off = GetOffset();
				return PhysicsCollisions.Circle_Polygon(cir.GetBoundingPosition() - off, cir.GetRadius(), m_Polugons);
			}
			else if (z is PhysicsCapsule)
			{
				PhysicsCapsule cap = (PhysicsCapsule)z;
				Vector2 off = GetOffset();
				return PhysicsCollisions.Capsule_Polygon(cap.GetPositionA() - off, cap.GetPositionB() - off, cap.GetRadius(), m_Polugons, m_Points);
			}
			else if (z is PhysicsPolygon)
			{
				PhysicsPolygon pol = (PhysicsPolygon)z;
				Vector2 off = pol.GetOffset();
				return PhysicsCollisions.Polygon_Polygon(pol.GetPolygons(), m_Polugons, off, GetOffset());
			}

			Debug.LogWarning("Collision " + GetType() + " <> " + ((object)z).GetType() + " not implemented");
		}
		return false;
	}

    public PolygonConvex[] GetPolygons()
	{
		return m_Polugons;
	}

    public Vector2[] GetPoints()
    {
        return m_Points;
    }

    /// <summary>
    /// Equals the transform position as it was at the last CalcMinMax, because m_BoundingPosition
    /// is that position plus m_Offset.
    /// </summary>
    public Vector2 GetOffset()
	{
		return (Vector2)m_BoundingPosition - m_Offset;
	}

    /// <summary>
    /// Returns p with mind false when p is inside. Otherwise it walks every outline edge, wrapping
    /// the last point back to the first, and returns the closest point on any edge in world terms
    /// with mind true. An empty outline returns p.
    /// </summary>
    public Vector2 GetNearestPoint(Vector2 p, out bool mind)
    {
        mind = false;
        if (Collides(p))
        {
            return p;
        }
        mind = true;
        Vector2 offset = GetOffset();
        var n = p - offset;
        Vector2 min = p;
        float distmin = float.MaxValue;
        for (int i = 0; i < m_Points.Length; i++)
        {
            Geometry.PointSegmentDistanceResult res = Geometry.PointDistanceToSegment(m_Points[i], m_Points[(i + 1) % m_Points.Length], n);
            if (distmin > res.Distance)
            {
                distmin = res.Distance;
                min = (res.Position + GetOffset()) ;
            }
        }

        return min;
    }

	[SerializeField]
	protected Collider2D m_Collider;

    /// <summary>
    /// Bounding-circle centre from CalcRadius, used to shift between the body's position and its
    /// outline frame.
    /// </summary>
    protected Vector2 m_Offset = new Vector2();
    protected Vector2[] m_Points = new Vector2[0];
    protected PolygonConvex[] m_Polugons = new PolygonConvex[0];
}
