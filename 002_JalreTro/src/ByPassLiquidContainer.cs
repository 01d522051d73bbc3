/*
 * A liquid container that passes level changes, fill rate and pour-end calls on to the
 * LiquidContainer of the nearest DynamicObject above its own owning object, so an attached part
 * pours with its holder's liquid. Without such a holder it reports zero fill and never gives. It
 * remembers the source of the last incoming change until a pour ends on either side.
 */
using UnityEngine;

public class ByPassLiquidContainer : LiquidContainer
{
    protected LiquidContainer m_Source;

    // функция идет по иерархии родительских объектов и первого родителя ищет LiquidContainer и концентрирует операции на нем
    public override int ChangeLiquidLevel(int delta, LiquidContainer source, LiquidParameters parameters, Color color = default(Color), bool ignoreDeltaForColor = false)
    {
        m_Source = source;

        LiquidContainer p = GetParentLiquidContainer();

        if (p != null)
        {
            return p.ChangeLiquidLevel(delta, source, parameters, color, ignoreDeltaForColor);
        }

        // With no holder the whole delta is reported as moved, so a source pouring into this part
        // still loses that amount.
        return delta;
    }

    // аналогично
    public override int GetLiquidFillRate()
    {
        LiquidContainer p = GetParentLiquidContainer();

        if (p != null)        
        {
            return p.GetLiquidFillRate();
        }

        return 0;
    }

    protected override bool MustGiveLiquid(LiquidContainer opponent)
    {
        LiquidContainer p = GetParentLiquidContainer();

        if (p != null)        
        {
            // The base check reads m_Pressed, so the holder's pressed state is swapped in for the
            // call and this part's own flag is restored afterwards.
            bool oldPressed = m_Pressed;

            m_Pressed = p.IsPressed();

            bool result = base.MustGiveLiquid(opponent);

            m_Pressed = oldPressed;

            return result;
        }        

        return false;
    }

    protected LiquidContainer GetParentLiquidContainer()
    {
        // The search starts from the parent of this part's owning object, so that object's own
        // container is skipped. The first ObjectBase above is accepted only if it is a
        // DynamicObject.
        Transform dt = GetParentObject().transform;

        if (dt != null)
        {
            Transform p = dt.parent;

            if (p != null)
            {
                var pbase = p.GetComponentInParent<ObjectBase>();

                if (pbase != null && pbase is DynamicObject)
                {
                    return pbase.GetComponent<LiquidContainer>();
                }            
            }
        }

        return null;
    }

    public override void EndPour()
    {
        base.EndPour();

        LiquidContainer p = GetParentLiquidContainer();

        if (p != null)
        {
            p.EndPour();
        }

        // The remembered source is cleared when this part's pour ends.
        m_Source = null;
    }

    public override void EndToBePoured(LiquidContainer master)
    {
        base.EndToBePoured(master);

        LiquidContainer p = GetParentLiquidContainer();

        if (p != null)
        {
            p.EndToBePoured(master);
        }

        m_Source = null;
    }

    public LiquidContainer GetSourece()
    {
        return m_Source;
    }
}
