using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Runs an optional click callback when Unity reports a mouse press on this object's collider,
/// unless the pointer is over UI at that moment.
/// </summary>
public class LevelSelectPollygonButton : MonoBehaviour
{
    protected ActionDelegate m_ClickDelegate;

    private void OnMouseDown()
    {
        if(EventSystem.current.IsPointerOverGameObject())
            return;
        m_ClickDelegate?.Invoke();
    }

    public void SetClickDelegate(ActionDelegate d)
    {
        m_ClickDelegate = d;
    }
}
