/*
 * Shows an element only when GuiElementsManager has no blocking owner for m_Key and, if m_GroupKey
 * is set, none for the group either. Refresh works out that flag and passes it to SetVisible,
 * which subclasses override; the base version does nothing.
 */
using UnityEngine;



public class GuiFilterElementBase : GuiElementBase
{
    [SerializeField] protected string m_Key;
    [SerializeField] protected string m_GroupKey;

    public override void Start()
    {
        Refresh();
    }

    public override void Refresh()
    {
        bool visible = true;

        visible = visible && GuiElementsManager.Instance.GetVisualState(m_Key);
        if (!string.IsNullOrEmpty(m_GroupKey))
            visible = visible && GuiElementsManager.Instance.GetVisualState(m_GroupKey);

        SetVisible(visible);
    }


    protected virtual void SetVisible(bool visible)
    {

    }
}
