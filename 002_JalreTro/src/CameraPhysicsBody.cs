/*
 * A physics body whose single convex polygon is the camera's visible rectangle in world space.
 * While enabled, it tracks collisions with Animation-type bodies and lifts its own "enable"
 * disable key. Update rebuilds the rectangle and refreshes its broadphase cells only when the
 * world point under the bottom-left screen corner has moved.
 */
using UnityEngine;

public class CameraPhysicsBody : PhysicsPolygon
{
    [SerializeField] protected Camera m_Camera;

    protected override void Init()
    {
        // The polygon's Points refer to the same array as m_Points, so ConvertPolygon updates the
        // polygon by writing into m_Points.
        m_Points = new Vector2[4];
        m_Polugons = new PolygonConvex[1];
        m_Polugons[0].Points = m_Points;
    }

    protected Vector2 m_Position;

    protected void OnDisable()
    {
        StopCollisionTracking();
        EnableBy(false, "enable");
    }

    protected void OnEnable()
    {
        StartCollisionTracking(PhysicsBodyType.Animation);
        EnableBy(true, "enable");
    }

    protected void Update()
    {
        Vector2 pos = m_Camera.ScreenToWorldPoint(Vector3.zero);
        if (pos != m_Position)
        {
            ConvertPolygon();
            Refresh();
        }

        m_Position = pos;
    }

    public override void ConvertPolygon()
    {
        Vector2 pos = m_Camera.ScreenToWorldPoint(Vector3.zero);
        Vector2 posEnd = m_Camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

        // Corners go bottom-left, bottom-right, top-right, top-left, built from the two world
        // points of opposite screen corners. CalcRadius then runs on the updated points.
        m_Points[0] = pos;
        m_Points[1] = new Vector2(posEnd.x, pos.y);
        m_Points[2] = posEnd;
        m_Points[3] = new Vector2(pos.x, posEnd.y);

        CalcRadius();
    }
}
