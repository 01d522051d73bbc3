/*
 * Lets one press drive several VerletControllers: on press each atom is made Stable and its
 * controller starts tracking, and on release tracking stops before each atom is freed.
 */
using UnityEngine;

public class MultipleVerletInteractableObject : InteractableObject
{
    [SerializeField]
    protected VerletController[] m_Controller;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        foreach(var c in m_Controller)
        {
            c.GetAtom().Stable = true;
            c.SetPositionTracking(true);
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        foreach (var c in m_Controller)
        {
            c.SetPositionTracking(false);
            c.GetAtom().Stable = false;
        }
    }
}
