/*
 * Represents one item that a clip container can show or hide: its rectangles are measured at its
 * starting local position, and hiding shrinks it to zero and parks it far away, refreshing its
 * physics bodies on each switch.
 */
using UnityEngine;

public class CameraClipEntity : InteractableObject
{
    [SerializeField] protected Vector2 m_Size;
    [SerializeField] protected Vector2 m_PhysicBodiesAffectSize;

    protected bool m_AveilabilityStatus = true;
    protected Vector3 m_InitialPosition;

    protected override void Awake()
    {
        base.Awake();

        m_InitialPosition = transform.localPosition;
    }

    public void SetSize(Vector2 s)
    {
        m_Size = s;
    }

    public Rect GetRect()
    {
        Vector3 p = transform.localPosition;
        // A hidden entity sits 2000 units away, so the rectangle is taken at the starting local
        // position under the current parent and the real position is then put back; a scrolling
        // parent therefore still moves the rectangle.
        transform.localPosition = m_InitialPosition;
        Rect r = new Rect((Vector2)transform.position - 0.5f * m_Size, m_Size);
        transform.localPosition = p;
        return r;
    }

    public Rect GetPhysicBodiesRect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = m_InitialPosition;
        Rect r = new Rect((Vector2)transform.position - 0.5f * m_PhysicBodiesAffectSize, m_PhysicBodiesAffectSize);
        transform.localPosition = p;
        return r;
    }

    public void SetEnabled(bool e) 
    {
        if (m_AveilabilityStatus != e)
        {   
            transform.localScale = e ? Vector3.one : Vector3.zero;
            transform.localPosition = e ? m_InitialPosition : new Vector3(m_InitialPosition.x, m_InitialPosition.y + 2000.0f, 2000.0f);
            
            RunChilds<PhysicsBody>(b => b.Refresh());
            m_AveilabilityStatus = e;
        }
    }

    public override void ResetState()
    {
        m_AveilabilityStatus = true;
        transform.localScale = Vector3.one;
        transform.localPosition = m_InitialPosition;
    }
}
