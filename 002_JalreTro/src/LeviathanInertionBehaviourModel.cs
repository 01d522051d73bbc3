/*
 * Behaviour model for creatures that can float. It maps state names to the Leviathan placement
 * models, keeps the inertia vector those models share, and animates a hover bob and a tilt. The
 * fly flag set by the placement models drives both: Update bobs the model transform and turns the
 * rotator toward an angle that FixedUpdate derives from the inertia.
 */
using UnityEngine;

public class LeviathanInertionBehaviourModel : StandardDynamicBehaviourModel
{
    [SerializeField]
    protected Transform m_ModelTransform;

    [SerializeField]
    protected Transform m_RotatorTransform;

    [SerializeField]
    protected SnapperHolder m_Snapper;

    protected Vector2 m_InertionVector;

    protected bool m_Fly;
    protected float m_FlyFactor;
    protected float m_RandomizationTime;

    protected float m_Angle;
    protected float m_AngleTarget;

    /// <summary>
    /// Placement models switch state by these names, for example CreatePlacementModel("Gravity",
    /// ...).
    /// </summary>
    public LeviathanInertionBehaviourModel()
    {
        Add("InputDown",   typeof(LeviathanInertionDragPlacementModel));
        Add("PostDrag",    typeof(LeviathanInertionPostDragPlacementModel));
        Add("Gravity",     typeof(LeviathanInertionGravityPlacementModel));
        Add("Idle",        typeof(LeviathanInertionIdlePlacementModel));
        Add("IdleGround",  typeof(LeviathanInertionIdleGroundPlacementModel));
        Add("UnMountForced",  typeof(LeviathanInertionUnmountPlacementModel));
        Add("AutoFly",  typeof(LeviathanInertionAutoFlyPlacementModel));
    }

    protected override void Init()
    {
        base.Init();

        // Random phase, so several creatures do not bob in step.
        m_RandomizationTime = Random.Range(0.0f, 100.0f);
    }

    public Transform GetModelTransform()
    {
        return m_ModelTransform;
    }

    public Transform GetRotatorTransform()
    {
        return m_RotatorTransform;
    }

    public virtual bool MustFly()
    {
        // True when there is no holder or when something is snapped into it.
        return m_Snapper == null || m_Snapper.GetAnySnappedSnapper() != null;
    }

    public SnapperHolder GetSnapperHolder()
    {
        return m_Snapper;
    }

    public ObjectBase GetCharacter()
    {
        var s = m_Snapper.GetAnySnappedSnapper();

        if (s != null)
        {
            return s.GetParentObject();
        }

        return null;
    }

    public virtual void SetInertionVector(Vector2 v)
    {
        m_InertionVector = v;
    }

    public Vector2 GetInertionVector()
    {
        return m_InertionVector;
    }

    public virtual void SetFlyMode(bool f)
    {
        m_Fly = f;
    }

    protected virtual void Update()
    {
        UpdateModelPosition();

        UpdateRotatorRotation();
    }

    protected virtual void UpdateModelPosition()
    {
        if (m_ModelTransform != null)
        {
            // Ramps at 2 per second, so the bob fades in or out over 0.5 seconds; it also fades
            // while the object is pressed.
            m_FlyFactor += (m_Fly && !m_Pressed ? 1.0f : -1.0f) * Time.deltaTime * 2.0f;
            m_FlyFactor = Mathf.Clamp01(m_FlyFactor);

            float y = Mathf.Sin(1.0f * 3.0f * Time.time + m_RandomizationTime) * 0.5f + 0.5f;
            float x = Mathf.Sin(1.0f * 1.2f * Time.time + m_RandomizationTime) * 0.5f + 0.5f;

            // Offsets stay within 0 to 0.3 on each axis; the vertical sway runs at 3 radians per
            // second and the horizontal at 1.2.
            Vector3 v = new Vector3(x * 0.3f * m_FlyFactor, y * 0.3f * m_FlyFactor, 0.0f);

            m_ModelTransform.localPosition = v;
        }
    }

    protected virtual void UpdateRotatorRotation()
    {
        if (m_RotatorTransform != null)
        {
            // Turns at up to 50 degrees per second toward the target set in FixedUpdate.
            m_Angle = Mathf.MoveTowards(m_Angle, m_AngleTarget, 1.0f * 50.0f * Time.deltaTime);

            m_RotatorTransform.localEulerAngles = new Vector3(0.0f, 0.0f, m_Angle);
        }
    }

    protected virtual void FixedUpdate()
    {
        UpdateRotatorAngle();
    }

    protected virtual void UpdateRotatorAngle()
    {
        if (m_RotatorTransform != null)
        {
            if (m_Fly)
            {
                // Tilts against horizontal drift, so an inertia x of 0.1 gives -10 degrees; the
                // angle is mirrored when the object is flipped.
                m_AngleTarget = 1.0f * -100.0f * m_InertionVector.x;

                this.Run<FlipObjectDragger>((d) =>
                    {
                        if (d.GetFlip())
                        {
                            m_AngleTarget = -m_AngleTarget;
                        }
                    });
            }
            else
            {
                m_AngleTarget = 0.0f;
            }
        }
    }
}
