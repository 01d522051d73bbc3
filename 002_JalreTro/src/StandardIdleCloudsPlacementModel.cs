/*
 * Ocean-style idle bobbing with the water helper's speed set to 1 instead of its default 3.
 */
using UnityEngine;

public class StandardIdleCloudsPlacementModel : StandardIdleOceanPlacementModel
{
    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        base.Construct();
        m_WaterClass.SetSpeed(1.0f);
    }
    #endregion
}
