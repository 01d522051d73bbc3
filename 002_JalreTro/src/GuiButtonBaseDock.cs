/*
 * Applies the filtered visibility by making m_Button interactable or not. Nothing happens when no
 * button is assigned.
 */
using UnityEngine;
using UnityEngine.UI;


public class GuiButtonBaseDock : GuiFilterElementBase
{
    [SerializeField] protected UnityEngine.UI.Button m_Button;

    protected override void SetVisible(bool visible)
    {
        if (m_Button != null)
            m_Button.interactable = visible;
    }
}
