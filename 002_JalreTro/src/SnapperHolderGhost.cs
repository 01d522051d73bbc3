/*
 * A holder that takes nothing for good: an item dropped on it plays both sides' effects and is
 * thrown straight back out (forced release into PostDrag) instead of being placed in a slot.
 */
using UnityEngine;

public class SnapperHolderGhost : SnapperHolder
{
    public override bool SetPlacementOnSnap(Snapper snapper, Transform parent, bool effect)
    {
        if (effect)
        {
            snapper.PlayEffects(this);
            PlayEffects(snapper);
        }
        ForcedRelease(snapper);
        return true;
    }
}
