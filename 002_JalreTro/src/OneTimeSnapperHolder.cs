/*
 * A holder usable once: after any release, or a load that finds it empty, CanSnap always refuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneTimeSnapperHolder : SnapperHolder
{
    bool m_Disabled = false;  

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Disabled = true;
    }

    public override bool CanSnap(Snapper snapper)
    {
        if (m_Disabled)
        {
            return false;
        }
        return base.CanSnap(snapper);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        List<Snapper> snapped = GetSnappedSnappers();
        // If it loads with nothing attached, the single use counts as spent and the holder stays
        // disabled.
        if (snapped.Count <= 0)
        {
            m_Disabled = true;
        }
    }


}
