/*
 * Snapper holder with a one-shot flag: after SnapNoEffects, the next PlayEffects call skips the
 * base effects and clears the flag.
 */
using UnityEngine;

public class KibirasSnapperHolder : WaterSnapperHolder
{
    protected bool m_NoEffectsSnap;

    public void SnapNoEffects(Snapper s)
    {
        m_NoEffectsSnap = true;
        Snap(s);
    }

    public override void PlayEffects(Snapper snapper)
    {
        if (!m_NoEffectsSnap)
        {
            base.PlayEffects(snapper);
        }

        m_NoEffectsSnap = false;
    }
}
