/*
 * Runs the holder on each sandwich layer, so that SandwichS pieces stack into a chain in which
 * each layer's holder holds the next layer. The bottom layer (root) is found by walking down
 * through holders that are SandwichSH. After every snap or effect, the root's size transform is
 * moved to the topmost layer, and its DynamicPosition distance is set from the stack height.
 */
using System.Collections.Generic;
using UnityEngine;

public class SandwichSH : SnapperHolder
{
    [SerializeField] protected Transform m_SizeTransform;

    public void SetSizeTransform(Transform t)
    {
        m_SizeTransform = t;
    }

    public override bool CanSnap(Snapper snapper)
    {
        bool cs = base.CanSnap(snapper);
        // A holder with no size transform accepts a snap only while its own layer already sits on
        // a sandwich holder, so a new stack can start only on a layer that has a size transform.
        if (m_SizeTransform == null && cs)
        {
            SnapperHolder sh = GetComponent<Snapper>().GetSnapperHolder();
            if (sh == null || !(sh is SandwichSH))
                return false;
        }
        return cs;
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return snapper is SandwichS;
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        // Once a layer is snapped, this layer's holder and mount bodies are turned off, so a
        // second piece cannot land on the same layer.
        this.Run<PhysicsBody>((b) =>
        {
            PhysicsBodyType t = b.GetBodyType();
            if (t == PhysicsBodyType.SnapperHolder || t == PhysicsBodyType.Mount)
                b.EnableBy(false, "Sandwitch");
        });

        RefreshSizeBody();
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        RefreshSizeBody();
    }

    public void RefreshSizeBody()
    {
        SandwichSH rootHolder = GetRootHolder();
        SetRootBodyHeight(rootHolder);
        this.Run<PhysicsBody>((b) => b.Refresh());
    }

    protected SandwichSH GetRootHolder()
    {
        SandwichSH current = this;
        // Each layer must have a SandwichS component. The loop stops at the first holder that is
        // missing or is not a SandwichSH.
        while (true)
        {
            SnapperHolder sh = current.GetComponent<SandwichS>().GetSnapperHolder();
            if (sh == null || !(sh is SandwichSH))
                return current;
            current = (SandwichSH)sh;
        }
    }

    protected void SetRootBodyHeight(SandwichSH root)
    {
        if (root != null)
        {
            Transform sizeTra = root.GetSizeTransform();
            if (sizeTra != null)
            {
                SandwichSH current = root;
                int count = 0;
                // Follows only the first snapped snapper at each level, and count is the number of
                // layers above the root. Example: two layers above the root give a count of 2 and
                // a distance of (2+2)*0.002 = 0.008.
                while (true)
                {
                    List<Snapper> child = current.GetSnappedSnappers();
                    if (child == null || child.Count == 0 || child[0] == null || child[0].GetComponent<SandwichSH>() == null)
                    {
                        Vector2 delta = root.transform.position - current.transform.position;
                        // Casting to Vector2 drops z, so the size transform moves only in x and y,
                        // to the top layer's offset from the root.
                        sizeTra.localPosition = -delta;
                        root.Run<DynamicPosition>((dp) => dp.SetDistance((count + 2) * 0.002f));
                        break;
                    }
                    current = child[0].GetComponent<SandwichSH>();
                    ++count;
                }
            }
        }
    }

    protected Transform GetSizeTransform()
    {
        return m_SizeTransform;
    }

    public bool IsSandwichingAtTheMoment()
    {
        // Returns true when the root holds any non-null snapper, that is, when at least one layer
        // is stacked.
        List<Snapper> snappers = GetRootHolder().GetSnappedSnappers();
        foreach (Snapper s in snappers)
        {
            if (s != null)
                return true;
        }
        return false;
    }
}
