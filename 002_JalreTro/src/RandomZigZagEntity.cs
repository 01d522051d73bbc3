/*
 * Flies an entity on a random, inertial zig-zag inside a capsule body, usually taken from the
 * RandomZigZagFlyHub above it. FixedUpdate steers a raw position toward random points, eases a
 * smoothed position after it and keeps that smoothed position near the capsule. LateUpdate draws
 * the entity between the previous and current smoothed positions. All motion halts while the hub
 * reports itself disabled.
 */
using UnityEngine;

public class RandomZigZagEntity : InteractableObject
{
	public float m_Speed;
    public float m_InertionV;
    public float m_InertionNormalization;
    /// <summary>
    /// Exponent of the push back into the capsule; values at or below 0.0001 turn that push off.
    /// </summary>
    public float m_Pow = 10000f;
    public float m_SpeedDistance = 0.3f;
    public float m_SpeedDistanceLimitation = 2.1f;
    /// <summary>
    /// Number of fixed steps allowed before a new random target is picked, even if the current one
    /// was not reached.
    /// </summary>
    public int m_IterationsChangeTime;

    public ActionDelegate m_FinalAction;

    /// <summary>
    /// Local z reapplied every LateUpdate; it comes from a Cloud component when one is present and
    /// is otherwise 0.
    /// </summary>
    private float m_startZ;

    protected int m_Time;
    /// <summary>
    /// Smoothed positions of the previous and current fixed step, blended in LateUpdate.
    /// </summary>
    protected Vector2 m_PrevOPosition;
    protected Vector2 m_Inertion;
    protected Vector2 m_OPosition;
    protected Vector2 m_Position;
    protected Vector2 m_NextPosition;
    protected PhysicsCapsule m_Body;
    protected RandomZigZagFlyHub m_Hub;
    protected Vector3 m_InitialLocalPosition;

    protected override void Awake()
    {
        base.Awake();

        m_InitialLocalPosition = transform.localPosition;

        m_Hub = GetComponentInParent<RandomZigZagFlyHub>();

        if(m_Hub != null && m_Body == null)
        {
            m_Body = m_Hub.GetBody();

            StartPosition();
        }

        if(GetComponent<Cloud>() != null)
        {
            m_startZ = GetComponent<Cloud>().GetOriginalZ();
        }
    }

    public void RefreshBody()
    {
        m_Hub = GetComponentInParent<RandomZigZagFlyHub>();

        if(m_Hub != null)
        {
            m_Body = m_Hub.GetBody();
        }
    }

    public void SetBody(PhysicsCapsule pc)
    {
        m_Body = pc;

        m_OPosition = m_PrevOPosition = m_Position = transform.position;

        // Unlike StartPosition, starts with a small push so the entity is already moving.
        m_Inertion = new Vector2(-0.1f, 0.3f);

        m_NextPosition = m_Body.GetRandomPoint();
    }

    public PhysicsCapsule GetBody()
    {
        return m_Body;
    }

    public void StartPosition()
    {
        m_OPosition = m_PrevOPosition = m_Position = transform.position;
        m_Inertion = Vector2.zero;

        m_NextPosition = m_Body.GetRandomPoint();
    }

    public void SetFinalPosition(Vector3 v, ActionDelegate finalAction)
    {
        m_NextPosition = v;
        // Allows 1500 fixed steps to reach v before a new target is forced. The action runs on
        // arrival or timeout and, since it stays set, again on every later target change.
        m_Time = 1500;

        m_FinalAction = finalAction;
    }

    protected void FixedUpdate()
    {
        if(m_Body != null)
        {
            if(m_Hub != null && !m_Hub.IsEnabled())
                return;

            m_PrevOPosition = m_OPosition;

            Vector2 prevPosition = m_Position;

            float speed = m_Speed;

            // Only the distance beyond m_SpeedDistance boosts speed, and that excess is capped:
            // 1.3 units away with 0.3 gives 1 and a factor of 2^5 = 32; the 2.1 cap allows at most
            // about 286.
            float disDist = Mathf.Clamp(Vector2.Distance(m_NextPosition, m_Position) - m_SpeedDistance, float.MinValue, m_SpeedDistanceLimitation);

            if(disDist > 0f)
            {
                speed *= Mathf.Pow(1f + disDist, 5f);
            }

            // Speed is a distance per fixed step and is not scaled by time.
            m_Position = Vector3.MoveTowards(m_Position, m_NextPosition, speed);

            m_Time--;
            if(Vector2.Distance(m_Position, m_NextPosition) < 0.1f || m_Time < 0)
            {
                if(m_FinalAction != null)
                {
                    m_FinalAction();
                }

                m_NextPosition = m_Body.GetRandomPoint();
                m_Time = m_IterationsChangeTime;
            }

            // Adds the previous step's drift, then rebuilds the drift from this step's movement at
            // the fixed length m_InertionNormalization; a step with no movement yields zero drift.
            m_Position += m_InertionV * m_Inertion;

            m_Inertion = m_Position - prevPosition;
            m_Inertion = m_Inertion.normalized * m_InertionNormalization;

            // The smoothed position moves 5% of the way to the raw one each step, which rounds off
            // the zig-zag corners.
            m_OPosition = 0.95f * m_OPosition + 0.05f * m_Position;
            
            if(m_Pow > 0.0001f)
            {
                Vector3 a = m_Body.GetA().transform.position;
                Vector3 b = m_Body.GetB().transform.position;
                float radius = m_Body.GetRadius();
                
                Geometry.PointSegmentDistanceResult r = Geometry.PointDistanceToSegment(a, b, m_OPosition);

                float factor = r.Distance / radius;

                if(factor > 1f)
                {
                    // A smoothed point farther than the radius from the core segment is put back
                    // at radius times pow. With the default m_Pow and an excess below one radius,
                    // the power term is about 0, so the point lands on the capsule surface; a
                    // point farther out is left where it is instead of going to infinity.
                    float pow = Mathf.Min(Mathf.Pow(factor - 1f, m_Pow), factor - 1f) + 1f;

                    Vector2 n = m_OPosition - r.Position;
                    n.Normalize();
                    n *= radius * pow;

                    m_OPosition = r.Position + n;
                }
            }
        }
    }

    protected void LateUpdate()
    {
        if(m_Body != null)
        {
            if(m_Hub != null && !m_Hub.IsEnabled())
                return;

            float t = AdvancedTime.Instance.GetCur();
            float p = AdvancedTime.Instance.GetPrev();

            // AdvancedTime weights blend the two smoothed positions for drawing between fixed
            // steps; local z is then replaced with m_startZ.
            transform.position = (t * m_OPosition + p * m_PrevOPosition);
            
            Vector3 lp = transform.localPosition;
            transform.localPosition = new Vector3(lp.x, lp.y, m_startZ);
        }
    }

    public void SetAlpha(float a)
    {
        RunChilds<SpriteRenderer, Animation>((SpriteRenderer r) =>
        {
            Color c = r.color;
            c.a = a;
            r.color = c;
        });
    }

    public override void PostLoad()
    {
        base.PostLoad();

        // Reseeds the simulation from the loaded transform position.
        StartPosition();
    }

    public Vector3 GetInitialLocalPosition()
    {
        return m_InitialLocalPosition;
    }
}
