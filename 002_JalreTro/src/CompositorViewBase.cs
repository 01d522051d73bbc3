/*
 * A selector view whose part entries know it as their parent and can be laid out in a row.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CompositorViewBase : UniversalSelectorView
{
    public override void Start()
    {
        base.Start();
        RunChilds<CompositorPrefabEntity>(delegate (CompositorPrefabEntity e)
        {
            e.SetParent(this);
        });
    }

    public Compositor GetCompositor()
    {
        // The cast fails if the view's parent is not a Compositor.
        return (Compositor)m_Parent;
    }

    [Button("Positionate entities")]
    protected void PositionateEntities()
    {
        // For example, entries of widths 2 and 3 get x positions of 0 and 2, which leaves a
        // running x of 5.
        Vector3 p = Vector3.zero;
        RunChilds<CompositorPrefabEntity>(delegate (CompositorPrefabEntity e)
        {
            e.transform.localPosition = p;
            p.x += e.GetWidth();
        });
    }
}
