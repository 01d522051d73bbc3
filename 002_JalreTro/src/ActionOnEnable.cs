/*
 * Runs an assignable delegate whenever the component is enabled, or on demand through ManualCall;
 * a null delegate does nothing.
 */
using UnityEngine;

public class ActionOnEnable : MonoBehaviour
{
    public ActionDelegate m_Action;

    void OnEnable()
    {
        if (m_Action != null)
        {
            m_Action();
        }
    }

    public void ManualCall()
    {
        if (m_Action != null)
        {
            m_Action();
        }
    }
}
