/*
 * Accepts any object lacking a CharacterBase; otherwise it behaves as WidthUnlimitedSnapperHolder.
 */
using UnityEngine;

public class UnlimitedAnySnapperHolder : WidthUnlimitedSnapperHolder
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return snapper.GetParentObject().GetComponent<CharacterBase>() == null;
    }
}
