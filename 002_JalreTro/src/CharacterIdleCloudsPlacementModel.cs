/*
 * Ocean idle placement that sets its water behaviour's speed to 1.
 */
using UnityEngine;

public class CharacterIdleCloudsPlacementModel : CharacterIdleOceanPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        m_WaterClass.SetSpeed(1);
    }
}
