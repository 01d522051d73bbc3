/*
 * Runs a spice slot that accepts only food flagged m_IsSpices. Each spice snapped sets the
 * parent's LiquidContainer colour to the spice's m_Color, with 0.5 as the second argument. The
 * default particles are then coloured from the liquid.
 */
using UnityEngine;

public class MiniPuodasSpeciesSH : SnapperHolderDestroy
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        FoodParameters p = snapper.GetComponent<FoodParameters>();
        if (p == null) return false;
        if (!p.m_IsSpices) return false;
        return base.CanSnapOnlyObjectTest(snapper);
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);
        // The liquid colour is applied only after base.Snap has finished.
        GetParentObject().Run<LiquidContainer>((lc) =>
        {
            FoodParameters fp = snapper.GetComponent<FoodParameters>();
            lc.SetColor(fp.m_Color, 0.5f);
        });
    }

    protected override GameObject PlayDefaultParticles(Transform snapper)
    {
        GameObject res = base.PlayDefaultParticles(snapper);
        GetParentObject().Run<LiquidContainer>((lq) =>
        {
            if (res == null) return;
            res.transform.RunChilds<ParticleSystem>((s) =>
            {
                ParticleSystem.MainModule m = s.main;
                m.startColor = lq.GetColor();
            });
        });
        return res;
    }
}
