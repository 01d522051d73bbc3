/*
 * Blocks snapping onto the plate while its food holder already holds something, or while the food
 * holder's own snapper sits in a picnic box holder; otherwise the base rule decides.
 */
using UnityEngine;


public class PlateSnapperHolder : SnapperHolder
{
    [SerializeField] protected SnapperHolder m_FoodSnapper;

    public override bool CanSnap(Snapper snapper)
    {
        Snapper parent = m_FoodSnapper.GetComponent<Snapper>();
        if (parent.GetSnapperHolder() != null && parent.GetSnapperHolder() is PickNickBoxSnapperHolder)
        {
            return false;
        }
        if (m_FoodSnapper.GetAnySnappedSnapper() != null)
        {
            return false;
        }
        return base.CanSnap(snapper);
    }
}
