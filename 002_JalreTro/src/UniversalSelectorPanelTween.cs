/*
 * Provides the selector's open/close step. TweenPanel only calls del, at once and when it is not
 * null, so SelectorOpened or SelectorClosed runs inside TogglePanel; TweenPanelInstant does
 * nothing.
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
        if ( del != null )
        {
            del();
        }
    }
}
