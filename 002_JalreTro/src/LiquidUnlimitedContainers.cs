/*
 * Containers whose own level never changes: the taker absorbs any amount and only shifts its
 * colour toward incoming liquid, and the give variant reports a fill rate of 100.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class LiquidUnlimitedTakerContainer : LiquidContainer
{
    public override int ChangeLiquidLevel(int delta, LiquidContainer source, LiquidParameters parameters, Color c = default(Color), bool ignoreDeltaForColor = false)
    {
        if (c != default(Color) && delta > 0)
        {
            // The blend weight is delta / 1000, so 250 incoming moves the colour a quarter of the
            // way; 1000 or more replaces it.
            m_LiquidColor = Color.Lerp(m_LiquidColor, c, delta / 1000f);
        }
        return delta;
    }

    public override int GetLiquidFillRate()
    {
        return 0;
    }
}

public class LiquidUnlimitedGiveContainer : LiquidUnlimitedTakerContainer
{
    public override int GetLiquidFillRate()
    {
        return 100;
    }
}
