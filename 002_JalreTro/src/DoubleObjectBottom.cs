/*
 * Gives an object a second footprint: Body queries use the base center and width, while every
 * other ObjectBottomType uses m_BodyCenter and m_BodyWidth, with x mirrored when the object is
 * flipped.
 */
using UnityEngine;

public class DoubleObjectBottom : ObjectBottom
{
    [SerializeField]
    protected Vector3 m_BodyCenter;
    [SerializeField]
    protected float m_BodyWidth;

    public override Vector3 GetOffset(ObjectBottomType t)
    {
        if (t == ObjectBottomType.Body)
            return base.GetOffset(t);

        Vector3 result = m_BodyCenter;
        Run((FlipObjectDragger f) =>
        {
            if (f.GetFlip())
            {
                result.x = -result.x;
            }
        });
        return result;
    }

    public override float GetWidth(ObjectBottomType t)
    {
        if (t == ObjectBottomType.Body)
            return base.GetWidth(t);
        return m_BodyWidth;
    }
}
