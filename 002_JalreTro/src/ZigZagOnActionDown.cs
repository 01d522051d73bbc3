/*
 * Holding the pointer down on this object activates the hub, and releasing it starts the hub's
 * delayed return.
 */
using UnityEngine;

public class ZigZagOnActionDown : InteractableObject
{
    [SerializeField]
    protected RandomZigZagReturnHub m_Hub;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_Hub.Active(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Hub.Active(false);
    }
}
