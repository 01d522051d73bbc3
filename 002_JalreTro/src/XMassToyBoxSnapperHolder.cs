/*
 * A toy box holder. At start it orders its snap points from highest to lowest and shifts each
 * lower one a further 0.01 toward negative local z, which fixes the overlap order. It only accepts
 * objects whose body is narrower than m_ObjectWidth, and it fills a random free spot.
 */
using System.Collections.Generic;
using UnityEngine;

public class XMassToyBoxSnapperHolder : SnapperHolder
{
    [SerializeField]
    protected float m_ObjectWidth;

    protected override void Init()
    {
        base.Init();
        List<Transform> transforms = new List<Transform>();
        transforms.AddRange(m_SnapTransforms);
        transforms.Sort(delegate (Transform x, Transform y)
        {
            // Comparing y in reverse gives descending order, highest point first; e.g. the third
            // highest moves by -0.02.
            return y.position.y.CompareTo(x.position.y);
        });

        for (int i = 0; i < transforms.Count; ++i)
        {
            transforms[i].localPosition = transforms[i].localPosition - new Vector3(0, 0, i * 0.01f);
        }
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        // Starting at 0 means an object without ObjectBottom counts as narrow enough.
        float width = 0f;
        snapper.GetParentObject().Run<ObjectBottom>(b =>
        {
            width = b.GetWidth(ObjectBottomType.Body);
        });

        return width < m_ObjectWidth;
    }

    public override int GetFreeSpotIndex(Snapper snapper = null)
    {
        int freeIndex = -1;
        List<Snapper> snappedSnappers = GetSnappedSnappers();
        List<int> freePositions = new List<int>();
        for (int i = 0; i < snappedSnappers.Count; ++i)
        {
            if (snappedSnappers[i] == null)
            {
                freePositions.Add(i);
            }
        }

        if (freePositions.Count > 0)
        {
            // Picks uniformly among the free slots; stays -1 when every spot is taken.
            freeIndex = freePositions[Random.Range(0, 10000000) % freePositions.Count];
        }

        return freeIndex;
    }
}
