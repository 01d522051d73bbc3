/*
 * An idle model that hands its bobbing to a WaterPlacementClass. Construct records the rest
 * position, each Update moves the object, InstantFinalization puts it back at rest, and Destruct
 * turns processing off.
 */
using UnityEngine;

public class StandardIdleOceanPlacementModel : StandardIdlePlacementModel
{
    protected WaterPlacementClass m_WaterClass = new WaterPlacementClass();

    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        base.Construct();
        m_WaterClass.OnConstruct(this);
    }

    /// <summary>
    /// The base Update is not called; only the water motion runs.
    /// </summary>
    public override void Update()
    {
        m_WaterClass.OnUpdate(this);
    }

    public override void InstantFinalization()
    {
        base.InstantFinalization();
        m_WaterClass.OnInstantFinalization(this);
    }

    public override void Destruct()
    {
        base.Destruct();
        m_WaterClass.OnDestruct(this);
    }
    #endregion
}
