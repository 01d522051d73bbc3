/*
 * Sets the snapped object's Animator Play flag false while it sits in this holder, and true again
 * on release.
 */
using UnityEngine;

public class ScrollingSH_WithAnim : SnapperHolder
{
    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        snapper.GetParentObject().GetComponent<Animator>().SetBool("Play", false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        snapper.GetParentObject().GetComponent<Animator>().SetBool("Play", true);
    }
}
