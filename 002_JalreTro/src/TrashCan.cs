/*
 * Accepts a snapper only if its parent object, cast to DynamicObject, can be recycled.
 */
using UnityEngine;

public class TrashCan : SnapperHolderDestroy
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return ((DynamicObject)snapper.GetParentObject()).CanRecycle();
    }
}
