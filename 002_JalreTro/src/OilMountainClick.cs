/*
 * Pressing runs the base press handling, then asks the assigned OilStationSnapperHolder to
 * TestStream.
 */
using UnityEngine;

public class OilMountainClick : InteractableObject
{
    [SerializeField]
    protected OilStationSnapperHolder m_Holder;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_Holder.TestStream();
    }
}
