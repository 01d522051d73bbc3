/*
 * An idle model that registers to ordering with a true flag and, when a ColorDragonLogic instance
 * exists, adds the parent to its auto-fly set on construct and removes it on destruct.
 */
using UnityEngine;

public class StandardIdleLeviathatingPlacementModel : StandardIdlePlacementModel
{
    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        base.Construct();
        
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
        }
    }

    public override void RegisterToOrdering()
    {
        // The saved local position is what RefreshByLocalPosition and MoveToLocalPosition restore
        // later.
        m_LocalPosition = GetTransform().localPosition;
        m_Parent.GetComponent<DynamicPosition>().RegisterToOrdering(true);
    }

    public override void Destruct()
    {
        base.Destruct();
        
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }
    }
    #endregion
}
