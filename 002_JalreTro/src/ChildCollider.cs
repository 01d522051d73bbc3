/*
 * Forwards every press, hold and release it receives to each listed InteractableObject in array
 * order, without its own base handling, so a separate collider can drive other objects.
 */
using UnityEngine;

public class ChildCollider : InteractableObject
{
    public InteractableObject[] m_Parent;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        for (int i = 0; i < m_Parent.Length; i++)
        {
            m_Parent[i].ActionDown(mousePosition, index);
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        for (int i = 0; i < m_Parent.Length; i++)
        {
            m_Parent[i].ActionStay(mousePosition);
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        for (int i = 0; i < m_Parent.Length; i++)
        {
            m_Parent[i].ActionUp(mousePosition);
        }
    }
}   
