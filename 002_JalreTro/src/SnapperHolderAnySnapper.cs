/*
 * A holder accepting almost any object, rejecting by size, type and tag instead of by a list.
 */
using UnityEngine;

public class SnapperHolderAnySnapper : BottomSnapperHolder
{
    [SerializeField]
    protected float m_AcceptableWidth = 1000;

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        ObjectBase o = snapper.GetParentObject();
        // Refuses objects whose ground width exceeds m_AcceptableWidth, then characters, then
        // objects tagged Clothes, Armor or HorseClothes.
        if (o.GetComponent<ObjectBottom>().GetWidth(ObjectBottomType.Ground) > m_AcceptableWidth)
        {
            return false;
        }
        if (o.GetComponent<CharacterBase>() != null)
        {
            return false;
        }
        string tag = snapper.GetParentObject().tag;

        if (tag == "Clothes")
        {
            return false;
        }
        if (tag == "Armor")
        {
            return false;
        }
        if (tag == "HorseClothes")
        {
            return false;
        }
        return true;
    }
}
