/*
 * Provides the selector's open/close step. TweenPanel slides m_Panel's y between the hidden and
 * shown positions with a TweenPositionY_NoOrder on it and calls del when the slide ends, so
 * SelectorOpened or SelectorClosed runs then; TweenPanelInstant does nothing.
 */
using UnityEngine;


public class UniversalSelectorPanelTween : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Vector3 m_ShowPosition;

    [SerializeField]
    protected Vector3 m_HidePosition;

    [SerializeField]
    protected Transform m_Panel;

    TweenPositionY_NoOrder m_PanelTween;

    public void TweenPanelInstant( bool open )
    {
    }

    public void TweenPanel( bool open, NoArgumentDelegate del )
    {
        if ( m_PanelTween == null )
        {
            m_PanelTween = m_Panel.GetComponent<TweenPositionY_NoOrder>();
            if ( m_PanelTween == null )
            {
                m_PanelTween = m_Panel.gameObject.AddComponent<TweenPositionY_NoOrder>();
            }
        }

        // Slides the panel's y from the hidden to the shown position, or back, and calls del once
        // it gets there.
        m_PanelTween.from = open ? m_HidePosition.y : m_ShowPosition.y;
        m_PanelTween.to = open ? m_ShowPosition.y : m_HidePosition.y;
        m_PanelTween.onFinished = () => { if ( del != null ) { del(); } };
        m_PanelTween.Reset();
        m_PanelTween.enabled = true;
    }
}
