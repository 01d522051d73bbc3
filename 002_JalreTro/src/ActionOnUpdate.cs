/*
 * Calls a delegate every frame until it returns true, then disables itself. SetAction turns it
 * back on, so the new delegate runs from the next frame.
 */
using UnityEngine;

public class ActionOnUpdate : MonoBehaviour
{
    public UpdateActionDelegate m_Action;

    public void SetAction(UpdateActionDelegate del)
    {
        m_Action = del;
        enabled = true;
    }

    void Update()
    {
        if (m_Action != null)
        {
            if (m_Action())
            {
                enabled = false;
            }
        }
    }
}
