/*
 * Clicking runs the base handling, then asks the linked gas station hints to show the hint for
 * m_PlatformID, which indexes their position array.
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
public class GasStationHintClick : InteractableObject
{
    [SerializeField]
    protected GasStationHints m_Hint;
    [SerializeField]
    protected int m_PlatformID;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Hint.ShowHint(m_PlatformID);
    }
}
