/*
 * A holder that consumes items. On snap, it gives the item a ShrinkDestroy placement that moves it
 * to its position and rotation offsets under the given parent. Both sides' effects play only when
 * that placement calls back.
 */
using UnityEngine;

public class SnapperHolderDestroy : SnapperHolder
{
    public override bool SetPlacementOnSnap(Snapper snapper, Transform parent, bool effect)
    {
        Vector3 r = snapper.GetRotationOffset(this);
        Vector3 p = snapper.GetPositionOffset(this);
        
        snapper.Run((BehaviourModelBase c) =>
                c.CreatePlacementModel("ShrinkDestroy", string.Empty,
                    new StandardMoveShrinkDestroyPlacementModelParams(parent, p, r, () =>
                    {
                        snapper.PlayEffects(this);
                        PlayEffects(snapper);
                    })));

        return true;
    }
}
