/*
 * Builds the footprint for non-Body queries from the horizontal spread of a set of transforms,
 * padded by a border, so the width follows where those transforms are now; Body queries use the
 * base fields.
 */
using UnityEngine;

public class DynamicObjectBottom : ObjectBottom
{
    [SerializeField]
    protected Transform[] m_Transforms;
    [SerializeField]
    protected float m_Border;

    public override Vector3 GetOffset(ObjectBottomType t)
    {
        if (t == ObjectBottomType.Body)
            return base.GetOffset(t);

        float min, max;
        GetMinMax(out min, out max);
        
        // x is the midpoint of the padded spread and y comes from m_Center; z is 0 because a
        // Vector2 is returned, and no flip mirroring is applied on this path.
        return new Vector2(0.5f*(min+max), m_Center.y);
    }

    public override float GetWidth(ObjectBottomType t)
    {
        if (t == ObjectBottomType.Body)
            return base.GetWidth(t);

        float min, max;
        GetMinMax(out min, out max);
        return max - min;
    }

    protected void GetMinMax(out float min, out float max)
    {
        Vector3 pos = transform.position;
        // min and max start at 0, so the object's own x always lies inside the span. For example,
        // offsets -1 and 2 with a border of 0.1 give -1.1 to 2.1, a width of 3.2 and a center of
        // 0.5. An empty array gives a width of 2*m_Border.
        min = 0;
        max = 0;
        foreach (Transform tr in m_Transforms)
        {
            float d = (tr.position.x - pos.x);
            if (min > d)
                min = d;
            if (max < d)
                max = d;
        }

        min = min - m_Border;
        max = max + m_Border;
    }

    public void SetTransforms(Transform[] t)
    {
        m_Transforms = t;
    }
}
