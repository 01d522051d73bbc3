/*
 * Grooms a horse through HorseBrushEffect targets. Each interaction update shows or stops that
 * target's hair effect, depending on the interaction value. m_Effect records which targets were
 * touched during the current stroke, so only the first contact per stroke counts as first. The set
 * is cleared on ActionUp and ResetState.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseBrush : DynamicBrush
{
    protected HashSet<HorseBrushEffect> m_Effect = new HashSet<HorseBrushEffect>();

    protected override void Awake()
    {
        SetType(typeof(HorseBrushEffect));
    }

    protected override bool InteractionMustBeFinished(object t, InteractionTimeEntity e)
    {
        // Never ends an interaction on its own; effects keep updating until the interaction is
        // removed.
        return false;
    }

    protected override void InteractionUpdate(object tt, InteractionTimeEntity e, float val)
    {
        var t = ((HorseBrushEffect) tt);
        bool first = false;
        if (!m_Effect.Contains(t))
        {
            m_Effect.Add(t);
            first = true;
        }


        if (t != null)
        {
            // A value above 0.05 plays the effect at the brush; 0.05 or less stops it without
            // silencing.
            if (val > 0.05f)
            {
                t.DoEffect(transform.position, first);
            }
            else
            {
                t.FinalizeEffect(false);
            }
        }
    }

    protected override void InteractionRemoved(object tt)
    {
        var t = ((HorseBrushEffect) tt);
        if (t != null && m_Effect.Contains(t))
        {
            t.FinalizeEffect(false);
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Effect.Clear();
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Effect.Clear();
    }
}
