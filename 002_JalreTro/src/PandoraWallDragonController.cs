/*
 * Moves and turns the wall dragon. One anchor is active: start, animated or drag. Update blends
 * the target from its old position toward that anchor, and LateUpdate places and turns the
 * rotation transform at m_To.
 */
using UnityEngine;

public class PandoraWallDragonController : InteractableObject
{
    [SerializeField] protected Transform m_TargetTransform;
    [SerializeField] protected Transform m_AnimationTransform;
    [SerializeField] protected Transform m_DragTransform;
    [SerializeField] protected Transform m_StartTransform;
    [SerializeField] protected Transform m_RotationTransform;
    [SerializeField] protected Vector3 m_AutoRotationValue;
    [SerializeField] protected Transform m_To;
    [SerializeField] protected float m_AngleSpeed;
    [SerializeField] protected LineOnTransforms m_Line;

    protected Vector3 m_PrevPosition;
    protected Transform m_ActiveTransform;
    protected float m_FadeFactor;

    protected Vector3 m_DragPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        SetTransform(m_DragTransform);

        // Remembers the drag atom's position so ActionUp can restore it. Setting both Position and
        // PrevPosition there leaves the verlet atom with no leftover velocity.
        m_DragPosition = m_DragTransform.GetComponent<VerletAtom>().Position;

        base.ActionDown(mousePosition, index);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        var atom = m_DragTransform.GetComponent<VerletAtom>();
        atom.Position = atom.PrevPosition = m_DragPosition;

        SetAuto();
    }

    public void SetAuto()
    {
        SetTransform(m_AnimationTransform);
    }

    public void SetStart()
    {
        SetTransform(m_StartTransform);
    }

    protected void SetTransform(Transform t)
    {
        // Choosing the active anchor again does nothing, so repeated SetAuto calls don't restart
        // the blend.
        if (m_ActiveTransform != t)
        {
            m_ActiveTransform = t;
            m_PrevPosition = m_TargetTransform.position;
            m_FadeFactor = 0.0f;
        }
    }

    void Update()
    {
        if (m_ActiveTransform != null)
        {
            // The fade rises by 4 per second, so the move takes 0.25 s. At a fade of 0.5 the
            // target sits halfway between the two points.
            m_FadeFactor = Mathf.Clamp01(m_FadeFactor + 4 * Time.deltaTime);
            m_TargetTransform.position = m_FadeFactor * m_ActiveTransform.position + (1.0f - m_FadeFactor) * m_PrevPosition;
        }
    }

    void LateUpdate()
    {
        Vector3 euler = m_RotationTransform.localEulerAngles;
        Vector3 re;

        Vector3 to = m_To.position;

        // At the start anchor it aims at the fixed m_AutoRotationValue. Otherwise it turns to face
        // along the line's last segment, from the pre-end point to m_To, at up to m_AngleSpeed
        // degrees per second.
        if (m_ActiveTransform == m_StartTransform)
        {
            re = m_AutoRotationValue;
        }
        else
        {
            Vector3 currentEnd = m_Line.GetPreEndPosition();

            float preAngle = m_RotationTransform.localEulerAngles.z;
            float angle = Angle(to - currentEnd);

            float mangle = Mathf.MoveTowardsAngle(preAngle, -angle, Time.deltaTime * m_AngleSpeed);
            re = new Vector3(0, 0, mangle);
        }

        m_RotationTransform.position = to;

        // A second limit caps the turn at 360 degrees per second.
        re.z = Mathf.MoveTowardsAngle(euler.z, re.z, 360 * Time.deltaTime);

        m_RotationTransform.localEulerAngles = re;
    }

    /// <summary>
    /// Returns the angle in degrees from the +y axis toward +x: (1,0) gives 90 and (0,-1) gives
    /// 180. LateUpdate uses its negation.
    /// </summary>
    public static float Angle(Vector2 p_vector2)
    {
        float re;

        if (p_vector2.x < 0.0f)
        {
            re = Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }
        else
        {
            re = Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }

        return re;
    }
}
