/*
 * Remembers the chosen colour index and moves every marker onto the matching swatch.
 */
using UnityEngine;

public class CompositorColorRootBase : AdvancedMonoBehaviour
{
    [SerializeField]
    protected ColorCompositor m_Compositor;

    protected int m_Index;

    public virtual void SetColorIndex(int index)
    {
        m_Index = index;
        RunChilds<CompositorColorMarker>(delegate (CompositorColorMarker m)
        {
            // If no swatch has the index, the marker goes to the origin; if several do, the last
            // one visited wins.
            Vector3 position = Vector3.zero;
            RunChilds<CompositorColor>(delegate (CompositorColor c)
            {
                if (c.GetIndex() == index)
                {
                    position = c.GetPosition();
                }
            });
            m.SetPosition(position);
        });
    }

    public void SetColorIndexFromActionDown(int index)
    {
        SetColorIndex(index);
        m_Compositor.SetColorIndex(index);
    }
}
