/*
 * Fireplace whose intensity visual defers wholly to the base fireplace.
 */
using UnityEngine;

public class Krosnis : Fireplace
{
    [SerializeField]
    protected GameObject[] m_Malkos;

    protected override void SetIntensityLevelVisual(int level)
    {
        base.SetIntensityLevelVisual(level);
    }
}
