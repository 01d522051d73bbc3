/*
 * Applies the filtered visibility by enabling or disabling m_Collider, if one is assigned.
 */
using UnityEngine;


public class GuiColliderBasedDock : GuiFilterElementBase
{
    [SerializeField] protected Collider2D m_Collider;

    protected override void SetVisible(bool visible)
    {
        if (m_Collider != null)
            m_Collider.enabled = visible;
    }
}
