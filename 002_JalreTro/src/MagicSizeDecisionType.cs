/*
 * Size change from magic, read from the character's DynamicScaler: GetSizeEffect is 1 when it is
 * scaled up, -1 when scaled down and 0 at normal size (or without a scaler). A size-aware holder
 * picks its slot from it.
 */
using UnityEngine;

public class MagicSizeDecisionType : BoolDecisionType
{
    public int GetSizeEffect()
    {
        DynamicScaler scaler = m_Parent.GetComponent<DynamicScaler>();
        if (scaler == null)
            return 0;
        float s = scaler.GetScale().x;
        return s > 1.01f ? 1 : (s < 0.99f ? -1 : 0);
    }
}
