/*
 * Applies the filtered visibility through m_PhysicsImage.raycastTarget, so a hidden dock stops
 * catching pointer hits.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiImageBasedDock : GuiFilterElementBase
{
    [SerializeField] protected Image m_PhysicsImage;

    protected override void SetVisible(bool visible)
    {
        if (m_PhysicsImage != null)
            m_PhysicsImage.raycastTarget = visible;
    }
}
