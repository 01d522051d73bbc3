/*
 * Tab button for a selector view. Start shows it unselected. SetSelected swaps the selected and
 * unselected transforms and moves the icon by m_SelectedIconDisplace when selected, back to zero
 * otherwise. The base view type is 0.
 */
using UnityEngine;

public class UniversalSelectorViewButton : PushUpInsideInteractable
{
    [SerializeField]
    protected UniversalSelectorBase m_Base;

    [SerializeField]
    protected Transform m_Selected;

    [SerializeField]
    protected Transform m_NotSelected;

    [SerializeField]
    protected Transform m_Icon;

    [SerializeField]
    protected Vector3 m_SelectedIconDisplace;

    public override void Start()
    {
        base.Start();
        SetSelected(false);
    }

    public void SetSelected( bool a )
    {
        m_Selected.gameObject.SetActive( a );
        m_NotSelected.gameObject.SetActive( !a );
        m_Icon.localPosition = a ? m_SelectedIconDisplace : Vector3.zero;
    }

    public virtual int GetViewType()
    {
        return 0;
    }
}
