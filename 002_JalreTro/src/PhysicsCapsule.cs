/*
 * Capsule body: a segment between two game objects, swept by a radius. CalcMinMax reads the
 * positions of both ends, caches them and derives a bounding circle that sets the broadphase cell
 * range. The collision tests use those cached ends, so they reflect positions from the last bounds
 * calculation. Area and random-point sampling read the live transforms instead.
 */
using UnityEngine;

public class PhysicsCapsule : PhysicsBody
{
    [SerializeField] protected float m_Radius;
    [SerializeField] protected GameObject m_AObject;
    [SerializeField] protected GameObject m_BObject;
    protected Vector3 m_APosition;
    protected Vector3 m_BPosition;

    #region Inits and defaults
    protected void Awake()
    {
        // With either end missing, both ends become this object, giving a zero-length capsule that
        // behaves as a circle of m_Radius.
        if (m_AObject == null || m_BObject == null)
        {
            m_AObject = m_BObject = gameObject;
        }
    }
    #endregion


    #region Getters and setters
    public GameObject GetA()
    {
        return m_AObject;
    }
    public GameObject GetB()
    {
        return m_BObject;
    }
    public float GetRadius()
    {
        return m_Radius;
    }
    public void SetAB(GameObject a, GameObject b)
    {
        m_AObject = a;
        m_BObject = b;
        Refresh();
    }
    public void SetRadius(float r)
    {
        m_Radius = r;
        Refresh();
    }
    #endregion


    #region Inits and resets
    protected override void CalcMinMax(out Int2 min, out Int2 max)
    {
        m_APosition = m_AObject.transform.position;
        m_BPosition = m_BObject.transform.position;
        // Bounding circle centred between the ends: A (0,0), B (4,0) and radius 1 give centre
        // (2,0) and bounding radius 3, so the cells cover the square from (-1,-3) to (5,3).
        m_BoundingPosition = 0.5f * (m_APosition + m_BPosition);
        float dx = m_APosition.x - m_BPosition.x;
        float dy = m_APosition.y - m_BPosition.y;
        float dist = Mathf.Sqrt(dx * dx + dy * dy);
        m_BoundingRadius = 0.5f * dist + m_Radius;
        if (PhysicsBroadphase.Instance != null)
        {
            Vector2 v3 = new Vector2(m_BoundingRadius, m_BoundingRadius);
            Vector2 center = m_BoundingPosition;
            min = PhysicsBroadphase.Instance.Convert(center - v3);
            max = PhysicsBroadphase.Instance.Convert(center + v3);
        }
        else
        {
            // Without a broadphase, the range collapses to cell (0,0).
            min = max = Int2.zero;
        }
    }
    #endregion


    #region Collisions
    public override bool Collides(Vector2 pos)
    {
        // The exact capsule test runs only after the base test passes.
        if (base.Collides(pos))
        {
            return
                PhysicsCollisions.Capsule_Ray(
                    m_APosition, m_BPosition, m_Radius, pos);
        }
        return false;
    }
    public Vector2 GetPositionA()
    {
        return m_APosition;
    }
    public Vector2 GetPositionB()
    {
        return m_BPosition;
    }
    public override bool Collides(PhysicsBody z)
    {
        if (base.Collides(z))
        {
            if (z is PhysicsSingleCircle)
            {
                PhysicsSingleCircle circle = (PhysicsSingleCircle)z;
                return PhysicsCollisions.Circle_Capsule
                    (circle.GetBoundingPosition(), circle.GetRadius(),
                     m_APosition, m_BPosition, m_Radius);
            }
            else if (z is PhysicsCapsule)
            {
                PhysicsCapsule capsule = (PhysicsCapsule)z;
                return PhysicsCollisions.Capsule_Capsule(
                     m_APosition, m_BPosition, m_Radius,
                     capsule.GetPositionA(), capsule.GetPositionB(),
                     capsule.GetRadius());
            }
            else if (z is PhysicsPolygon)
            {
                PhysicsPolygon polygon = (PhysicsPolygon)z;
                Vector2 offset = polygon.GetOffset();
                // The polygon's points are used as given, so the capsule ends are moved into the
                // polygon's frame by subtracting its offset.
                return PhysicsCollisions.Capsule_Polygon(
                    (Vector2)m_APosition - offset, (Vector2)m_BPosition - offset, m_Radius,
                    polygon.GetPolygons(),
                    polygon.GetPoints());
            }
            else
            {
                // Unsupported shapes log a warning and count as not colliding.
                Debug.LogWarning("Collision " + GetType() + " <> " +
                    z.GetType() + " not implemented");
            }
        }
        return false;
    }

    public override Vector2 GetRandomPoint()
    {
        Vector2 res = transform.position;
        // Capsule extract points's area
        float rectArea = Vector2.Distance(
            m_AObject.transform.position, m_BObject.transform.position)
                * (m_Radius * 2);
        float pointsArea = Mathf.Pow(m_Radius, 2) * Mathf.PI;
        float rnd = Random.Range(0, rectArea + pointsArea);
        if (rnd < rectArea)
        {
            // On rectangle
            res = Vector2.Lerp(
                m_AObject.transform.position,
                m_BObject.transform.position,
                Random.value);
            Vector2 perp =
                Vector2.Perpendicular(
                    m_AObject.transform.position -
                    m_BObject.transform.position).normalized;
            // Offset across the segment by up to the radius on either side.
            perp *= Random.Range(-m_Radius, m_Radius);
            res = res + perp;
        }
        else
        {
            // On circles points
            bool left = Random.value < 0.5f;
            // Random direction in one x half-plane, scaled to a random length within the radius,
            // then rotated by the angle of the segment from B to A and placed on one end.
            Vector2 rndDir = Vector2.zero;
            rndDir.y = Random.Range(-1f, 1f);
            rndDir.x = left ? Random.Range(0f, 1f) : Random.Range(-1f, 0f);
            rndDir = rndDir.normalized;
            rndDir = rndDir * Random.Range(0f, m_Radius);
            float angle = Vector2.Angle(
                    m_AObject.transform.position - m_BObject.transform.position, Vector2.right);
            // Vector2.Angle is unsigned, so the sign is restored from the y order of the ends.
            if (m_AObject.transform.position.y < m_BObject.transform.position.y)
            {
                angle *= -1;
            }
            rndDir = Quaternion.Euler(0f, 0f, angle) * rndDir;
            res = rndDir + (Vector2)
                (left ? m_AObject.transform.position : m_BObject.transform.position);
        }
        return res;
    }

    public override float GetArea()
    {
        // The circle formed by the two caps plus the rectangle of length times diameter, taken
        // from the live transforms.
        return Mathf.PI * m_Radius * m_Radius +
            m_Radius * 2f * Vector2.Distance(
            m_AObject.transform.position, m_BObject.transform.position);
    }
    #endregion
}
