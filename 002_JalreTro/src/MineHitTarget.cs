/*
 * Tool hit target that forwards each hit position to its rock's splitting logic.
 */
using UnityEngine;

public class MineHitTarget : UniversalToolHitTarget
{
    [SerializeField]
    protected RocksSplitting m_Rock;

    public override void Hit(Vector3 position)
    {
        m_Rock.Hit(position);
    }
}
