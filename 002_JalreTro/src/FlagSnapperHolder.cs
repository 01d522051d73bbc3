/*
 * After the base snap, tells a snapped flag that its mount state is On.
 */
using UnityEngine;

public class FlagSnapperHolder : SnapperHolder
{
    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        snapper.Run((Flag flag) => { flag.SetMountStateOnSnap(MountStates.On); });
    }
}
