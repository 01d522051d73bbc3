/*
 * Makes a liquid container see-through and clears the food inside it once a mouth has taken it
 * empty. Two paths lead in: EndPour when a pour finishes, and AddedAsTarget when a new container
 * is paired with this one. Both call AttemptDestroyFood, which checks that the source is a mouth,
 * that the fill rate is zero and that the flag is on. Only then does DestroyFood shrink each food
 * away, average the food colours and pass that colour to every mouth-eater under the source
 * mouth's parent object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LiquidContainer_Transparent : LiquidContainerVisual
{
    [SerializeField][Range(0, 1)] protected float m_FrontTransparency;
    [SerializeField][Range(0, 1)] protected float m_BackTransparency;
    [SerializeField] protected List<Transform> m_ByPassCheckTransforms;
    [SerializeField] protected bool m_DestroyFoodOnEmpty = true;

    /// <summary>
    /// Colour channels are summed for each FoodParameters reached through Run and then divided by
    /// the count. For example, red (1,0,0) and blue (0,0,1) average to (0.5,0,0.5).
    /// </summary>
    protected void DestroyFood(LiquidContainer source)
    {
        int foodExist = 0;
        float rr = 0, gg = 0, bb = 0;
        StaticRunChilds<FoodParameters>(transform, (f) =>
        {
            StaticRunChilds<BehaviourModelBase>(f.transform, (b) =>
            {
                b.Run<FoodParameters>((p) =>
                {
                    foodExist++;
                    rr += p.m_Color.r;
                    gg += p.m_Color.g;
                    bb += p.m_Color.b;
                });

                // The lock is forced off so the shrink-and-destroy placement can take the item,
                // which keeps its current parent, local position and rotation.
                b.UnLockForced();
                StandardMoveShrinkDestroyPlacementModelParams smsdp = new StandardMoveShrinkDestroyPlacementModelParams(f.transform.parent, f.transform.localPosition, f.transform.localEulerAngles, null);
                b.CreatePlacementModel("ShrinkDestroy", string.Empty, smsdp);
            });
        });

        // With no food found the average is skipped, so a zero count never reaches the division.
        if (foodExist > 0 && source != null)
        {
            ObjectBase ob = source.GetParentObject();
            if (ob != null)
            {
                Color avgColor = new Color(rr / foodExist, gg / foodExist, bb / foodExist, 1);

                ob.RunChilds<MouthEater, ObjectBase>((m) =>
                {
                    m.EatFoodParticles(avgColor);
                });
            }
        }
    }
    public override void EndPour()
    {
        // The target is captured before base.EndPour runs, so the source that just poured is still
        // known afterwards.
        LiquidContainer source = m_CurrentTarget;
        base.EndPour();

        AttemptDestroyFood(source);
    }

    protected void AttemptDestroyFood(LiquidContainer source)
    {
        if (source == null)
        {
            // With no direct source, a bypass container child supplies one; when several match,
            // the last one run overwrites the earlier ones.
            RunChilds<ByPassLiquidContainer>((bp) => { source = bp.GetSourece(); });
        }

        if (source != null && source.Parameters().m_ContainerType == LiquidContainerType.Mouth && GetLiquidFillRate() == 0 && m_DestroyFoodOnEmpty)
        {
            DestroyFood(source);
        }
    }

    protected override void AddedAsTarget(LiquidContainer lq)
    {
        AttemptDestroyFood(lq);
    }
    protected override bool MustGiveLiquid(LiquidContainer opponent)
    {
        // Any bypass container under any listed transform stops this container from giving liquid,
        // before the base check is reached.
        foreach (Transform t in m_ByPassCheckTransforms)
        {
            bool found = false;
            StaticRunChilds<ByPassLiquidContainer>(t, (bplq) => { found = true; });
            if (found)
            {
                return false;
            }
        }

        return base.MustGiveLiquid(opponent);
    }
}
