/*
 * Standing idle placement with water behaviour added. WaterPlacementClass hooks run after the base
 * construct, finalization and destruct.
 */
using UnityEngine;

public class CharacterIdleOceanPlacementModel : CharacterIdleStandingPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        m_WaterClass.OnConstruct(this);
    }

    public override void Update()
    {
        // The base Update is not called; per-frame work is left to the water class.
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

    protected WaterPlacementClass m_WaterClass = new WaterPlacementClass();
}
