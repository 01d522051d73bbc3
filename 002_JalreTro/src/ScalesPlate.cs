/*
 * Makes a scale plate forward touch presses and releases to its linked Scales. After the base
 * touch handling, each press or release calls CalculateScalesPosition with false.
 */
using UnityEngine;

public class ScalesPlate : InteractableObject
{
    [SerializeField] protected Scales m_Scales;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition , index);
        
        m_Scales.CalculateScalesPosition(false);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Scales.CalculateScalesPosition(false);
    }
}
