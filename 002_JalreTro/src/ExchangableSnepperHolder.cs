/*
 * Lets a full holder accept a new item by swapping one out. When no slot is empty, an occupied
 * slot is chosen. Its occupant is released and dropped beside the holder, and then the base Snap
 * attaches the newcomer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExchangableSnepperHolder : SnapperHolder
{
    public override int GetFreeSpotIndex(Snapper snapper = null)
    {
        int r = base.GetFreeSpotIndex(snapper);
        if (r == -1)
        {
            List<Snapper> snapped = GetSnappedSnappers();
            if (snapped.Count > 0)
            {
                // With three full slots on frame 1000, 1000 % 3 = 1, so slot 1 is swapped out.
                r = AdvancedTime.Instance.GetFrame() % snapped.Count;
            }
        }
        return r;
    }

    public override void Snap(Snapper snapper)
    {
        int index = GetFreeSpotIndex(snapper);
        var snapped = GetSnappedSnappers()[index];
        if (snapped != null)
        {
            Release(snapped);
            var parent = GetParentObject();
            var p = snapper.GetParentObject().transform.position;
            // The drop point keeps the newcomer's x and z and takes the holder's ground height.
            p.y = parent.transform.position.y;
            parent.Run((ObjectBottom bottom) => 
                p.y += bottom.GetOffset(ObjectBottomType.Ground).y);
            p.y -= 0.01f;
            snapped.Run((BehaviourModelBase model) =>
            {
                model.UnLockForced();
                model.CreatePlacementModel("UnMountForced", string.Empty,
                    new StandardForcedUnmountPlacementModelParams(p));
            });
        }

        base.Snap(snapper);
    }
}
