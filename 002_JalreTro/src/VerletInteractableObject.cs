/*
 * Ties one VerletController to press and release: pressing moves this object onto the atom, pins
 * the atom, starts tracking and registers with the system. Release and ResetState stop tracking,
 * free the atom and unregister.
 */
using UnityEngine;

public class VerletInteractableObject : InteractableObject
{
    [SerializeField]
    protected VerletController m_Controller;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        transform.position = m_Controller.GetAtom().transform.position;
        m_Controller.GetAtom().Stable = true;
        m_Controller.SetPositionTracking(true);
        m_Controller.RegisterToSystem(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Controller.SetPositionTracking(false);
        m_Controller.GetAtom().Stable = false;
        m_Controller.RegisterToSystem(false);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Controller.SetPositionTracking(false);
        m_Controller.GetAtom().Stable = false;
        m_Controller.RegisterToSystem(false);
    }
}
