/*
 * Accepts only objects whose ground width is at most m_AcceptableWidth. It then shrinks and shifts
 * the snapped object's parent to fit a slot m_Width wide. The same fit runs after a snap and after
 * a restore from the stack. PostLoad resets every snapped child's local offsets and scale.
 */
using UnityEngine;

public class WidthUnlimitedSnapperHolder : UnlimitedSnapperHolder
{
    [SerializeField]
    protected float m_Width;
    [SerializeField]
    protected float m_AcceptableWidth;

    public override bool CanSnap(Snapper snapper)
    {
       return base.CanSnap(snapper) && snapper.GetParentObject().GetComponent<ObjectBottom>().GetWidth(ObjectBottomType.Ground) <= m_AcceptableWidth;
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        SetHolderPositionAndScale(snapper);
    }

    protected void SetHolderPositionAndScale(Snapper snapper)
    {
        var parent = snapper.GetParentObject().transform.parent;

        GetPositionAndScale(snapper, out float scale, out float pos);

        // Children are detached before the parent is rescaled and moved, then reattached. Unity
        // keeps their world transform through both steps, so only the parent changes.
        var childs = GameObjectHelper.GetChildTransforms(parent);

        foreach(var i in childs)
        {
            i.parent = null;
        }

        parent.localScale = new Vector3(scale, scale, 0.1f);
        parent.SetLocalPositionX(pos);

        foreach (var i in childs)
        {
            i.parent = parent;
        }
    }

    protected void GetPositionAndScale(Snapper s, out float scale, out float positionX)
    {
        var width = s.GetComponent<ObjectBottom>().GetWidth(ObjectBottomType.Ground);

        scale = 1.0f;
        // Example: m_Width 2 and width 4 give scale 0.5, and width is capped at 2, so positionX
        // stays 0.
        if (width > m_Width)
        {
            scale = m_Width / width;
            width = m_Width;
        }

        positionX = 0.0f;
        if (width < m_Width)
        {
            // Narrow objects get a random offset that keeps them inside the slot. Example: m_Width
            // 2 and width 0.5 give space 1.5, so positionX falls in [-0.75, 0.75].
            if (width < 0.75f)
            {
                var space = m_Width - width;
                var rnd = UnityEngine.Random.Range(0.0f, space);

                positionX = -0.5f * space + rnd;
            }
            else
            {
                var space = 0.5f * (m_Width - width);

                // Wider objects go left, centre or right based on the id's hash instead of at
                // random. Hash mod 3 minus 1 gives -1, 0 or 1, times half the free space.
                var hash = s.GetParentObject().GetId().GetHashCode();
                if (hash < 0)
                {
                    hash = -hash;
                }

                hash = (hash % 3) - 1;

                positionX = space * hash;
            }
        }
    }

    protected override void RestoreObjectFromStack(Transform source, Transform destination)
    {
        base.RestoreObjectFromStack(source, destination);
        SetHolderPositionAndScale(source.GetComponent<Snapper>());
    }

    public override void PostLoad()
    {
        base.PostLoad();

        foreach(var i in m_SnapTransforms)
        {
            var childs = GameObjectHelper.GetChildTransforms(i);

            foreach(var j in childs)
            {
                var sn = j.GetComponent<Snapper>();
                j.localPosition = sn.GetPositionOffset(this);
                j.localEulerAngles = sn.GetRotationOffset(this);
                j.localScale = Vector3.one;
            }
        }
    }
}
