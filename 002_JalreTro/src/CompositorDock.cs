/*
 * A tween dock that turns its transform on while showing and off once hiding ends.
 */
using UnityEngine;

public class CompositorDock : GuiPhysicsBasedTweenDock
{
    [SerializeField]
    protected Compositor m_Compositor;

    protected override void SetVisible(bool visible)
    {
        if (visible)
        {
            // The object must be active before the tween starts, or nothing would be visible while
            // it runs.
            m_Transform.gameObject.SetActive(value: true);
        }
        base.SetVisible(visible);
    }

    protected override void OnFinish(bool visible)
    {
        if (visible)
        {
            // The compositor is told only once the tween has finished.
            m_Compositor.SelectorOpened();
        }
        else
        {
            m_Compositor.SelectorClosed();
        }
        if (!visible)
        {
            m_Transform.gameObject.SetActive(value: false);
        }
    }
}
