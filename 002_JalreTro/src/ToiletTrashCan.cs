/*
 * Accepts trash only while the toilet is open and its holder is empty, on top of the base
 * trash-can rules.
 */
using UnityEngine;

public class ToiletTrashCan : TrashCan
{
    [SerializeField]
    protected Toilet m_Toilet;
    [SerializeField]
    protected SnapperHolder m_SnapperHolder;

    public override bool CanSnap(Snapper snapper)
    {
        return m_Toilet.IsOpen() && m_SnapperHolder.GetAnySnappedSnapper() == null && base.CanSnap(snapper);
    }
}
