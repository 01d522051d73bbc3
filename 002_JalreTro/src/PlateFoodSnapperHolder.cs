/*
 * Runs a plate holder that refuses food while the plate itself sits in a PickNickBoxSnapperHolder,
 * or while m_AlternateSnapperHolder holds anything.
 */
using UnityEngine;


public class PlateFoodSnapperHolder : BottomSnapperHolder
{
    [SerializeField] protected SnapperHolder m_AlternateSnapperHolder;

    public override bool CanSnap(Snapper snapper)
    {
        // Needs a Snapper component on the same object.
        Snapper sh = GetComponent<Snapper>();
        if (sh.GetSnapperHolder() != null && sh.GetSnapperHolder() is PickNickBoxSnapperHolder) return false;
            return m_AlternateSnapperHolder.GetAnySnappedSnapper() == null && base.CanSnap(snapper);
    }

    public SnapperHolder GetAlternateSnapperHolder()
    {
        return m_AlternateSnapperHolder;
    }
}
