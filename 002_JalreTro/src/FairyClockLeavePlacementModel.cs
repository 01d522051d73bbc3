/*
 * A standard dynamic placement that writes a log message before its base construction.
 */
using UnityEngine;

public class FairyClockLeavePlacementModel : StandardDynamicPlacementModel
{
    public override void Construct()
    {
        Debug.Log("placement model");
        base.Construct();
    }
}
