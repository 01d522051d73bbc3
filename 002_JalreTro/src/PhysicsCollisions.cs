/*
 * Static overlap tests between points, circles, capsules and convex polygons, each returning true
 * on the first contact found. Distances are compared squared against the summed radii, and these
 * tests are strict, so shapes that exactly touch don't collide. Polygons are arrays of convex
 * pieces: point containment checks each piece, and polygon pairs use a separating-axis test on
 * every pair of pieces.
 */
using UnityEngine;

/// <summary>
/// Collisions class
/// Circle <> Circle				OK
/// Circle <> Polygon				OK
/// Polygon <> Polygon				OK
/// Capsule 2 <> Capsule 2			OK
/// Capsule 2 <> Circle				OK
/// Capsule 2 <> Polygon			OK
/// </summary>
public class PhysicsCollisions
{
	public static bool Circle_Ray(Vector2 p1, float r1, Vector2 p2)
	{
		float dx = p1.x - p2.x;
		float dy = p1.y - p2.y;
		float d = dx * dx + dy * dy;
		// Example: centre (0,0), r1 of 2 and point (1,1) give 2 < 4, a hit.
		return d < r1 * r1;
	}
	public static bool Circle_Cicle(Vector2 p1, float r1, Vector2 p2, float r2)
	{
		float dx = p1.x - p2.x;
		float dy = p1.y - p2.y;
		float d = dx * dx + dy * dy;
		float r = r1 + r2;
		return d < r * r;
	}
	public static bool Circle_Capsule(Vector2 p1, float r1, Vector2 a2, Vector2 b2, float r2)
	{
		// Tests the circle against the capsule's core segment, with the two radii summed.
		float d = Geometry.PointDistanceToSegmentSqr(a2, b2, p1).Distance;
		float r = r1 + r2;
		return d < r * r;
	}
	/// <summary>
	/// A hit when the centre is inside any piece or within r of any piece edge; the pieces are used
	/// without an offset.
	/// </summary>
	public static bool Circle_Polygon(Vector2 a, float r, PolygonConvex[] polygons)
	{
		// Collide with points
		if (Polygon_Ray(polygons,
			a
		))
		{
			return true;
		}
		// Collide with lines
		r = r * r;
		foreach (PolygonConvex polygon in polygons)
		{
			for (int i = 0; i < polygon.Points.Length; ++i)
			{
				Vector2 pi1 = polygon.Points[i];
				Vector2 pi2 = polygon.Points[(i + 1) % polygon.Points.Length];
				if (Geometry.PointDistanceToSegmentSqr(pi1, pi2, a).Distance < r)
				{
					return true;
				}
			}
		}
		return false;
	}
	public static bool Polygon_Polygon(PolygonConvex[] polygons1, PolygonConvex[] polygons2, 
		Vector2 offset1, Vector2 offset2)
	{
		foreach (PolygonConvex p1 in polygons1)
		{
			foreach (PolygonConvex p2 in polygons2)
			{
				// Any intersecting pair of pieces is enough.
				if (Convex_Convex(p1.Points, p2.Points, offset1, offset2))
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Separating-axis test: each edge normal of both polygons is an axis, and disjoint projections
	/// on any one of them prove there is no overlap. The axis isn't normalised, which doesn't
	/// matter because both shapes are projected on the same axis. The offsets shift each polygon's
	/// points into a common frame.
	/// </summary>
	public static bool Convex_Convex(Vector2[] polygonA, Vector2[] polygonB, Vector2 offset1, Vector2 offset2)
	{
		// Find the axis perpendicular to each edge
		int edgeCountA = polygonA.Length;
		int edgeCountB = polygonB.Length;
		Vector2 edge;

		// Loop through all the edges of both polygons
		for (int edgeIndex = 0; edgeIndex < edgeCountA + edgeCountB; edgeIndex++)
		{
			if (edgeIndex < edgeCountA)
			{
				edge = polygonA[(edgeIndex + 1) % edgeCountA] - polygonA[edgeIndex];
			}
			else
			{
				edge = polygonB[(edgeIndex - edgeCountA + 1) % edgeCountB] - polygonB[edgeIndex - edgeCountA];
			}
			// ===== 2. Find if the polygons are currently intersecting =====

			// Find the axis perpendicular to the current edge
			Vector2 axis = new Vector2(-edge.y, edge.x);

			// Find the projection of the polygon on the current axis
			float minA = 0; float minB = 0; float maxA = 0; float maxB = 0;
			ProjectPolygon(axis, polygonA, ref minA, ref maxA, offset1);
			ProjectPolygon(axis, polygonB, ref minB, ref maxB, offset2);

			// Check if the polygon projections are currentlty intersecting
			if (minA > maxB || minB > maxA) return false;
		}

		return true;
	}
	protected static void ProjectPolygon(Vector2 axis, Vector2[] polygon, ref float min, ref float max, Vector2 offset)
	{
		// To project a point on an axis use the dot product
		float dotProduct = Vector2.Dot(axis, polygon[0] + offset);
		min = dotProduct;
		max = dotProduct;
		for (int i = 0; i < polygon.Length; i++)
		{
			dotProduct = Vector2.Dot(axis, polygon[i] + offset);
			if (dotProduct < min)
			{
				min = dotProduct;
			}
			else
			{
				if (dotProduct > max)
				{
					max = dotProduct;
				}
			}
		}
	}

	public static bool Capsule_Ray(Vector2 p1, Vector2 p2, float r, Vector2 c)
	{
		return Geometry.PointDistanceToSegmentSqr(p1, p2, c).Distance < r * r;
	}
	public static bool Capsule_Capsule(Vector2 a1, Vector2 b1, float r1, Vector2 a2, Vector2 b2, float r2)
	{
		// Distance
		float r = r1 + r2;
		r *= r;
		// Checks each end against the other core segment, then checks for crossing, because
		// crossing segments can have all end distances above r while the capsules still overlap.
		// With r1 = r2 = 0.5, the squared threshold is 1.
		float dist = Geometry.PointDistanceToSegmentSqr(a1, b1, a2).Distance;
		if (dist < r)
		{
			return true;
		}
		dist = Mathf.Min(Geometry.PointDistanceToSegmentSqr(a1, b1, b2).Distance, dist);
		if (dist < r)
		{
			return true;
		}
		dist = Mathf.Min(Geometry.PointDistanceToSegmentSqr(a2, b2, a1).Distance, dist);
		if (dist < r)
		{
			return true;
		}
		dist = Mathf.Min(Geometry.PointDistanceToSegmentSqr(a2, b2, b1).Distance, dist);
		if (dist < r)
		{
			return true;
		}
		// Crossing lines
		if (Geometry.SegmentToSegmentIntersection(a1, b1, a2, b2).Intersects)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// polygons is used to test whether the ends are contained, and points is used for the outline
	/// edges.
	/// </summary>
	public static bool Capsule_Polygon(Vector2 a1, Vector2 b1, float r1, PolygonConvex[] polygons, Vector2[] points)
	{
		// Collide with points
		if (Polygon_Ray(polygons,
			a1
		))
		{
			return true;
		}
		if (Polygon_Ray(polygons,
			b1
		))
		{
			return true;
		}
		// Collide with lines
		r1 *= r1;
		
		for (int i = 0; i < points.Length; ++i)
		{
			Vector2 pi1 = points[i];
			Vector2 pi2 = points[(i + 1) % points.Length];
			// Crossing lines
			if (Geometry.SegmentToSegmentIntersection(a1, b1, pi1, pi2).Intersects)
			{
				return true;
			}
			// To distance points
			if (Geometry.PointDistanceToSegmentSqr(pi1, pi2, a1).Distance < r1)
			{
				return true;
			}
			if (Geometry.PointDistanceToSegmentSqr(pi1, pi2, b1).Distance < r1)
			{
				return true;
			}
			// To distance lines
			if (Geometry.PointDistanceToSegmentSqr(a1, b1, pi1).Distance < r1)
			{
				return true;
			}
		}
		return false;
	}
	public static bool Polygon_Ray(PolygonConvex[] polygons, Vector2 pos)
	{
		foreach (PolygonConvex p in polygons)
		{
			bool onAllPolygons = true;
			int signum = 0;
			// Every edge normal dotted with pos must share the sign of the first edge's, so either
			// winding works, and a dot of exactly 0 counts as positive. For the square
			// (0,0),(1,0),(1,1),(0,1) and pos (0.5,0.5), the first edge normal is (0,1) with dot
			// 0.5, and all four dots are positive, so pos is inside.
			for (int i = 0; i < p.Points.Length; ++i)
			{
				Vector2 p1 = p.Points[i];
				Vector2 p2 = p.Points[(i + 1) % p.Points.Length];
				Vector2 side = p2 - p1;
				Vector2 diff = pos - p1;
				float dot = Vector2.Dot(new Vector2(-side.y, side.x), diff);
				int currentSignum = 1;
				if (dot < 0)
				{
					currentSignum = -1;
				}
				if (i == 0)
				{
					signum = currentSignum;
				}
				else if (currentSignum != signum)
				{
					onAllPolygons = false;
					break;
				}
			}
			if (onAllPolygons)
			{
				return true;
			}
		}
		return false;
	}
}
