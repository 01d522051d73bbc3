/*
 * Holds four local-space control points for a cubic curve and returns world positions, velocities
 * and directions through Bezier, using the object's transform. Start takes a copy of the points so
 * the original last point can still be read after SetLastPoint moves it.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour 
{
    public Vector3[] points;
    [HideInInspector] public Vector3[] m_StartingPoints;

    void Start()
    {
        m_StartingPoints = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            m_StartingPoints[i] = points[i];
        }
    }

    public Vector3 GetPoint (float t) 
    {
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}
	
	public Vector3 GetVelocity (float t) 
    {
		// Subtracting transform.position after TransformPoint removes the translation, leaving a
		// velocity vector that is only rotated and scaled.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
	}
	
	public Vector3 GetDirection (float t) 
    {
		return GetVelocity(t).normalized;
	}
	
	/// <summary>
	/// Unity calls this when the component is reset in the editor. It lays the four points along
	/// local x.
	/// </summary>
	public void Reset () 
    {
		points = new Vector3[] 
        {
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f),
		};
	}

    public void SetLastPoint(Vector3 position)
    {
        // The world position is stored as an offset from the object's position. Only the position
        // is subtracted, so rotation and scale are not undone.
        points[points.Length - 1] = position - transform.position;
    }

    public Vector3 GetLastStartingPoint()
    {
        // Reads the copy taken at Start, so Start must have run before this is called.
        return m_StartingPoints[points.Length - 1] + transform.position;
    }
}
