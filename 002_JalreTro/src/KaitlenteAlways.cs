/*
 * Makes a burner that always reports hot and refuses new snaps while its vacancy-check holder
 * holds anything.
 */
using UnityEngine;

public class KaitlenteAlways : Kaitlente
{
    [SerializeField] protected SnapperHolder m_VacansyCheckHolder;

    public override bool CanSnap(Snapper snapper)
    {
        if (m_VacansyCheckHolder != null && m_VacansyCheckHolder.GetAnySnappedSnapper() != null)
            return false;
        return base.CanSnap(snapper);
    }

    public override bool IsHot()
    {
        return true;
    }
}
