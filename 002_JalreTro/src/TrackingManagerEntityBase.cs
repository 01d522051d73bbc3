/*
 * Base for a delayed effect that follows a Transform. Construct starts the clock, and the manager
 * calls LateUpdate each frame until it returns false, then calls Destroy. Subclasses supply
 * CreateObject and SetPosition: the object is created once, when the delay runs out, then moved to
 * the root each frame, keeping its last position after ResetRoot.
 */
using UnityEngine;


public class TrackingManagerEntityBase
{
    protected float m_Time;

    protected Vector3 m_Position;
    protected Transform m_Root;
    protected Transform m_Parent;

    protected float m_Delay;
    protected bool m_Created;
    protected float m_Length;

    /// <summary>
    /// Without a length the entity lives until Kill or its subclass ends it.
    /// </summary>
    protected void Construct(Transform root, Transform parent, float delay, float length = float.MaxValue)
    {
        m_Root = root;
        m_Position = m_Root.position;
        m_Time = Time.time;
        m_Parent = parent;

        m_Delay = delay;
        m_Length = length;

        if ( m_Delay <= 0.0f )
        {
            StartEffectIfNeeded();
        }
    }

    protected virtual void StartEffectIfNeeded()
    {
        if ( m_Created == false )
        {
            m_Created = true;
            // The flag is set even when there is no root, so an effect whose root is gone at that
            // moment is never created.
            if ( m_Root != null )
            {
                m_Position = m_Root.position;

                CreateObject();

                SetPosition( m_Position );
            }
        }
    }

    protected virtual void CreateObject()
    {
    }

    protected virtual void SetPosition( Vector3 position )
    {
    }

    public virtual bool LateUpdate()
    {
        if ( m_Delay > 0.0f )
        {
            m_Delay -= Time.deltaTime;
        }
        else
        {
            StartEffectIfNeeded();

            if ( m_Root != null )
            {
                m_Position = m_Root.position;
            }
            SetPosition(m_Position);
        }

        // The entity lives while the time since Construct is less than the remaining delay plus
        // the length. With delay 0.5 and length 2, the limit is 2.2 at 0.3 s and about 2 once the
        // delay is spent, so the delay counts toward the length.
        float f = Time.time - m_Time;
        float l = m_Delay + m_Length;

        if ( f < l )
        {
            return true;
        }

        return false;
    }

    public virtual void Destroy()
    {
    }

    public virtual void Kill()
    {
        // Makes the elapsed time huge, so the next LateUpdate returns false.
        m_Time = float.MinValue;
    }

    public void ResetRoot()
    {
        m_Root = null;
    }

}
