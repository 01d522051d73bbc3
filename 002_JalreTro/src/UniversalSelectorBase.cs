/*
 * A slide-out item panel that holds several UniversalSelectorView children, with only one active
 * at a time; pointer input, scroll offsets and per-frame processing all go to that view.
 * TogglePanel drives opening and closing. SelectorOpening or SelectorClosing registers a key built
 * from this object's hash code with FrameManager. Each UniversalSelectorPanelTween child then
 * tweens, and its callback runs SelectorOpened or SelectorClosed, which unregisters the key.
 * m_Opened flips when the toggle starts, not when the tween ends. An open panel closes itself
 * after m_CloseTime without a toggle or a scroll.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniversalSelectorBase : InteractableObject
{
    [SerializeField]
    protected float m_CloseTime;

    [SerializeField]
    protected Transform m_PanelTransform;

    [SerializeField]
    protected Transform m_DragTransform;

    protected UniversalSelectorView m_ActiveView;
    protected List<UniversalSelectorView> m_Views = new List<UniversalSelectorView>();

    protected bool m_Opened;
    protected float m_AutoCloseTime;


    protected override void Init()
    {
        m_ActiveView = null;
        m_Views.Clear();
        // Each UniversalSelectorView child is linked back to this selector and reset before the
        // first view is shown.
        RunChilds<UniversalSelectorView>((v) => { m_Views.Add(v); v.SetParent(this); v.Reset(); });
        if (m_Views.Count > 0)
        {
            SetView(0);
        }

        base.Init();

        // Starts hidden: unregisters the panel key and calls SetPanel(false), while m_Opened keeps
        // its default of false.
        SelectorClosed();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Skipped when no FrameManager instance exists.
        if (FrameManager.Instance != null)
        {
            FrameManager.Instance.Unregister("panel_" + GetHashCode());
        }
    }

    public void SetView( int view )
    {
        m_ActiveView = null;
        // An index outside the list hides every view and leaves no active view, so input and
        // processing stop.
        for ( int i = 0; i < m_Views.Count; i++ )
        {
            if ( view == i )
            {
                m_ActiveView = m_Views[i];
            }
            m_Views[ i ].SetVisible( i == view );
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        // Unlike SetView, makes the first view active without changing which view is visible.
        m_ActiveView = null;
        if ( m_Views.Count > 0 )
        {
            m_ActiveView = m_Views[0];
            foreach ( var v in m_Views )
            {
                v.Reset();
            }
        }
    }

    protected virtual void OnDisable()
    {
        SafeRun( () => { SelectorClosed(); } );
    }

    protected void FixedUpdate()
    {
        if ( m_ActiveView != null )
        {
            m_ActiveView.FixedProcess();
        }
    }

    protected void Update()
    {
        if ( m_ActiveView != null )
        {
            m_ActiveView.Process();
        }

        // An open panel closes itself once m_CloseTime passes without a toggle or a scroll; a
        // close time of 0 keeps it open.
        if ( m_Opened && m_CloseTime > 0f )
        {
            m_AutoCloseTime -= Time.deltaTime;
            if ( m_AutoCloseTime <= 0f )
            {
                ClosePanel();
            }
        }
    }

    protected virtual void SelectorOpening()
    {
        m_Opened = true;
        SetPanel(true);

        FrameManager.Instance.Register( "panel_" + GetHashCode());
    }

    protected virtual void SelectorClosing()
    {
        m_Opened = false;

        FrameManager.Instance.Register("panel_" + GetHashCode());
    }

    public virtual void SelectorOpened()
    {
        FrameManager.Instance.Unregister("panel_" + GetHashCode());
    }

    public virtual void SelectorClosed()
    {
        FrameManager.Instance.Unregister("panel_" + GetHashCode());
        SetPanel(false);
    }

    public bool IsOpened()
    {
        return m_Opened;
    }

    /// <summary>
    /// Called on every toggle and on every scroll of a view.
    /// </summary>
    public void RefreshTimeToClose()
    {
        m_AutoCloseTime = m_CloseTime;
    }

    public void OrthoSizeChanged()
    {
        // Each PhysicsPolygon is converted first, then every body is refreshed.
        RunChilds<PhysicsBody>((b) =>
        {
            if ( b is PhysicsPolygon )
            {
                (b as PhysicsPolygon).ConvertPolygon();
            }
            b.Refresh();
        });
    }

    protected virtual void SetPanel( bool enable )
    {
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        if ( m_ActiveView != null )
        {
            m_ActiveView.ActionDown( mousePosition, index);
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        if (m_ActiveView != null)
        {
            m_ActiveView.ActionStay(mousePosition);
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        if (m_ActiveView != null)
        {
            m_ActiveView.ActionUp(mousePosition);
        }
    }

    public void WindowDisplace( Vector2 dif )
    {
        if (m_ActiveView != null)
        {
            m_ActiveView.WindowDisplace(dif);
        }
    }

    public virtual void TogglePanel()
    {
        bool open = !m_Opened;

        // When opening, the entities are placed at their final positions at once.
        if (open && m_ActiveView != null)
        {
            m_ActiveView.RefreshEntitiesPositions(true);
        }

        if ( open )
        {
            SelectorOpening();
        }
        else
        {
            SelectorClosing();
        }

        // The callback runs once per tween child, when its tween finishes. With no tween child it
        // never runs, and the panel key stays registered.
        RunChilds<UniversalSelectorPanelTween>((t) => { t.TweenPanel(open, () => { if ( open ) { SelectorOpened(); } else { SelectorClosed(); } }); });

        RefreshTimeToClose();
    }

    public virtual void OpenPanel()
    {
        if ( m_Opened == false )
        {
            TogglePanel();
        }
    }

    public virtual void ClosePanel()
    {
        if ( m_Opened )
        {
            TogglePanel();
        }
    }

    public void ResetWindowPosition()
    {
        if ( m_ActiveView != null )
        {
            m_ActiveView.ResetWindowPosition();
        }
    }
}
