/*
 * Snapper holder that accepts only objects carrying a Diamond component.
 */
using UnityEngine;

public class DiamondSnapperHolder : SnapperHolder
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return snapper.GetComponent<Diamond>() != null;
    }
}
