/*
 * Gate that toggles open or closed with sound on each press; its state is saved as a bool and
 * restored silently.
 */
using UnityEngine;

public class CellGateClickAnim : DragonGates
{
    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        SetOn(!m_On, false);
    }

    public override StateMicroSaveData GetState()
    {
        return new BoolMicroSaveData() { ValueB = m_On };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var cds = (BoolMicroSaveData)data;
        SetOn(cds.ValueB, true);
    }
}
