/*
 * Gravity placement behind "PostDragIdle" and "Stand" that lists the dragon as standing in
 * ColorDragonLogic while it is active, with each step done after the base call.
 */
using UnityEngine;
public class ColorDragonGravityPlacementModel : StandardGravityPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterStanding(m_Parent);
        }
    }
    public override void Destruct()
    {
        base.Destruct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterStanding(m_Parent);
        }
    }
}
