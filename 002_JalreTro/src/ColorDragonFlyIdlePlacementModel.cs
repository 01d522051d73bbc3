/*
 * Hovering idle that ColorDragonLogic counts among the auto-fly dragons, so the gong calls it too.
 * It also stores the local position and registers the DynamicPosition for ordering with true.
 */
using UnityEngine;
public class ColorDragonFlyIdlePlacementModel : DragonIdleStandingPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
        }
    }
    public override void Destruct()
    {
        base.Destruct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }
    }
    public override void RegisterToOrdering()
    {
        m_LocalPosition = GetTransform().localPosition;
        m_Parent.GetComponent<DynamicPosition>().RegisterToOrdering(true);
    }
}
