/*
 * Lays selectable entities out in a horizontal strip and scrolls it. The parent forwards pointer
 * events and drag deltas, Process runs the per-frame layout, auto-return and momentum, and
 * FixedProcess decays the momentum. A press picks the entity under the pointer, which is ejected
 * either by holding still or by a mostly vertical drag. SetParent must run before any scroll,
 * because each scroll refreshes the parent's close timer.
 */
using UnityEngine;
using System.Collections.Generic;


public class UniversalSelectorView : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_DragTransform;

    [SerializeField]
    protected bool m_CentrizeIfWidthShorter;

    [SerializeField]
    protected Transform m_ViewTransform;

    protected UniversalSelectorBase m_Parent;

    protected Vector3 m_InitialWindowPosition;
    protected float m_WindowPosition;
    protected float m_LastDisplace;
    protected bool m_Displacing;
    protected int m_Frames;
    protected float m_DownTime;
    protected Vector2 m_DragSum;
    protected UniversalSelectorEntityBase m_PossibleEntity;
    protected int m_LastIndex;

    public override void Start()
    {
        m_InitialWindowPosition = m_DragTransform.localPosition;
        m_Entities.Clear();
        // Child order becomes layout order, from left to right.
        RunChilds<UniversalSelectorEntityBase>( ( e ) => { m_Entities.Add( e ); } );
    }

    protected List<UniversalSelectorEntityBase> m_Entities = new List<UniversalSelectorEntityBase>();

    protected bool m_Dirty = true;

    public virtual void ActionDown(Vector3 mousePosition, int index)
    {
        m_DownTime = 0.0f;
        m_DragSum = Vector2.zero;
        m_LastIndex = index;
        m_PossibleEntity = null;

        // Only the first entity whose hit box contains the point becomes the candidate.
        foreach ( var e in m_Entities )
        {
            if ( e.CanSelect( mousePosition ) )
            {
                m_PossibleEntity = e;
                break;
            }
        }
    }

    public virtual void ActionStay(Vector3 mousePosition)
    {
        m_DownTime += Time.deltaTime;
        CheckTime();
    }

    public virtual void ActionUp(Vector3 mousePosition)
    {
        m_PossibleEntity = null;
    }

    public virtual void Reset()
    {
        m_PossibleEntity = null;
    }

    protected virtual float GetScreenWidth()
    {
        // Ortho size is half the view height, so width = size × aspect × 2; size 5 at 1920×1080
        // gives about 17.8.
        float sizeHeight = CameraControll.Instance.GetInitialOrthoSize();
        float ratio = (float) Screen.width / (float) Screen.height;
        float sizeWidth = sizeHeight * ratio * 2.0f;
        return sizeWidth;
    }

    public virtual void SetParent( UniversalSelectorBase parent )
    {
        m_Parent = parent;
    }

    protected virtual float GetAllEntitiesWidth()
    {
        float w = 0.0f;
        for ( int i = 0; i < m_Entities.Count; i++ )
        {
            w += m_Entities[i].GetWidth();
        }
        return w;
    }

    public bool SortEntities()
    {
        return false;
    }

    public void ResetWindowPosition()
    {
        m_LastDisplace = m_WindowPosition = 0.0f;
        PassWindowPosition(0.0f);
    }

    protected virtual void PassWindowPosition( float position )
    {
        // The strip moves opposite to the position, so a larger position reveals entities further
        // right.
        m_DragTransform.localPosition = m_InitialWindowPosition + new Vector3( -position, 0.0f, 0.0f);
    }

    protected virtual void ProcessAutoMove()
    {
        float sw = GetScreenWidth();
        float aw = GetAllEntitiesWidth();

        // When the content is wider than the screen but its right end is inside the screen, the
        // position slides back at 4 units per second. With screen 10, content 15 and position 8,
        // end is 3, and the slide stops once the position reaches 5.
        if ( aw - m_WindowPosition < sw && aw > sw )
        {
            float end = sw - ( aw - m_WindowPosition );

            float newvalueX = Mathf.MoveTowards( m_WindowPosition, end, Time.deltaTime * 4.0f );
            WindowDisplace( newvalueX, false );
        }
    }

    public virtual void Process()
    {
        if ( m_Dirty || SortEntities() )
        {
            RefreshEntitiesPositions( false );
        }

        ProcessAutoMove();

        // Momentum: with no scroll this frame, the last step repeats, since WindowDisplace(pos -
        // last) sets m_LastDisplace back to last; FixedProcess shrinks it until it falls below
        // 0.001.
        if ( m_Displacing == false )
        {
            if (Mathf.Abs(m_LastDisplace) > 0.001f)
            {
                WindowDisplace( m_WindowPosition - m_LastDisplace, true );
            }
        }
        m_Displacing = false;

        if ( m_Frames > 0 )
        {
            m_Frames--;
            if ( m_Frames == 0 )
            {
                // 'panel_drag' stays registered until three Process calls after the last scroll.
                FrameManager.Instance.Unregister("panel_drag");
            }
        }
    }

    public void WindowDisplace( Vector2 dif )
    {
        WindowDisplace( m_WindowPosition + dif.x, true );

        // Absolute totals, so back-and-forth motion still adds up.
        m_DragSum += new Vector2( Mathf.Abs( dif.x ), Mathf.Abs( dif.y ) );
        CheckUp();
    }

    protected virtual void CheckUp()
    {
        // A mostly vertical pull ejects the candidate: more than 0.3 of vertical travel with less
        // than 1.5 horizontal.
        if ( m_PossibleEntity != null && m_DragSum.y > 0.3f && m_DragSum.x < 1.5f )
        {
            EjectEntity(m_PossibleEntity, m_LastIndex);
        }
    }

    protected virtual void CheckTime()
    {
        // Holding for more than 0.4 s while the drag total stays below 0.3 also ejects it.
        if ( m_PossibleEntity != null && m_DownTime > 0.4f && m_DragSum.magnitude < 0.3f )
        {
            EjectEntity(m_PossibleEntity, m_LastIndex);
        }
    }

    protected void EjectEntity( UniversalSelectorEntityBase entity, int fingerIndex )
    {
        entity.Eject(fingerIndex);
    }

    protected virtual void WindowDisplace( float pos, bool drag )
    {
        m_Frames = 3;
        FrameManager.Instance.Register("panel_drag");

        m_Parent.RefreshTimeToClose();

        // Taken before clamping, and positive when moving toward the start.
        m_LastDisplace = m_WindowPosition - pos;
        m_WindowPosition = pos;
        float screenWidth = GetScreenWidth();
        float allEntitiesWidth = GetAllEntitiesWidth();
        
        // Only drags are clamped at the far end, to content width minus screen width: content 12,
        // screen 10 and a drag to 4 give 2. Narrower content makes this bound negative, and the
        // zero clamp below wins.
        if ( drag )
        {
            if ( m_WindowPosition + screenWidth > allEntitiesWidth )
            {
                m_WindowPosition = allEntitiesWidth - screenWidth;
            }
        }

        if ( m_WindowPosition < 0.0f )
        {
            m_WindowPosition = 0.0f;
        }

        PassWindowPosition( m_WindowPosition );
        m_Displacing = true;
    }

    public virtual void RefreshEntitiesPositions(bool fast)
    {
        SortEntities();
        MoveEntitiesToPositions();

        if ( fast )
        {
            // Move already ends in FinalizeMove, so in fast mode each entity finalizes twice.
            foreach ( var e in m_Entities )
            {
                e.FinalizeMove();
            }
        }
    }

    protected virtual void MoveEntitiesToPositions()
    {
        float screenWidth = GetScreenWidth();
        float allEntitiesWidth = GetAllEntitiesWidth();

        float xStart = 0.0f;
        if ( m_CentrizeIfWidthShorter && allEntitiesWidth < screenWidth )
        {
            // Screen 10 with widths 2 and 3 starts at 2.5, placing the entities at 2.5 and 4.5.
            xStart += ( screenWidth - allEntitiesWidth ) * 0.5f;
        }

        for ( int i = 0; i < m_Entities.Count; i++ )
        {
            m_Entities[i].Move(xStart, i);
            xStart += m_Entities[i].GetWidth();
        }
    }

    public void FixedProcess()
    {
        // Applied per fixed step; 0.2 becomes 0.154.
        m_LastDisplace *= 0.77f;
    }

    public void SetVisible( bool v )
    {
        m_ViewTransform.gameObject.SetActive( v );
    }
}
