/*
 * A shelf slot that accepts any object. It freezes the snapped object's non-static bodies under
 * its hash key and re-enables them all on release.
 */
using UnityEngine;

public class LoopingShelfSnapperHolder : SnapperHolder
{
    [SerializeField] protected Transform m_TopThreshold;
    [SerializeField] protected Transform m_BotThreshold;

    bool m_LockSH = true;

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return true;
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        snapper.GetParentObject().RunChilds<PhysicsBody>(delegate (PhysicsBody b)
        {
            if (b.GetBodyType() != PhysicsBodyType.StaticInteraction)
                b.EnableBy(false, this.GetHashCode().ToString());
        });
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        // Needs a DShopManager among its parents. Taking any item off closes the shop with sound,
        // and the pay box accepts a diamond only while the shop is closed.
        GetComponentInParent<DShopManager>().CloseShop();

        snapper.GetParentObject().RunChilds<PhysicsBody>(delegate (PhysicsBody b)
        {
            b.EnableBy(true, this.GetHashCode().ToString());
        });
    }

    public override bool CanSnap(Snapper snapper)
    {
        if (m_LockSH)
            return false;

        return base.CanSnap(snapper);
    }
}
