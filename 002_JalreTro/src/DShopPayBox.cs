/*
 * Accepts only a Diamond, and only while the shop is closed. Once the diamond snaps in, it opens
 * the shop.
 */
using UnityEngine;

public class DShopPayBox : SnapperHolderDestroy
{
    [SerializeField] protected DShopManager m_ShopManager;

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);

        m_ShopManager.OpenShop();
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        if(m_ShopManager.IsOpen()) return false;

        return snapper.GetComponent<Diamond>() != null;
    }
}
