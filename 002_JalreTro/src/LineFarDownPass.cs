/*
 * Relays presses to a linked LineFarIfEnabled. A press moves its lines to far, and a release moves
 * them back to near after 0.8 seconds.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class LineFarDownPass : InteractableObject
{
    [SerializeField]
    protected LineFarIfEnabled m_Far;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        CancelInvoke("Up");
        m_Far.Down(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        Invoke("Up", 0.8f);
    }

    protected void Up()
    {
        m_Far.Down(false);
    }
}
