/*
 * Keeps a burner's hot flag, which heating snappers read. Changing the flag refreshes each snapped
 * SnapperHeating, so its sound and particles follow at once.
 */
using UnityEngine;

public class Kaitlente : SnapperHolder
{
    protected bool m_Hot;

    public void SetHotForBake(bool h)
    {
        m_Hot = h;
        foreach (Snapper s in GetSnappedSnappers())
        {
            if (s is SnapperHeating)
            {
                ((SnapperHeating)s).Refresh();
            }
        }
    }

    public virtual bool IsHot()
    {
        return m_Hot;
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Hot = false;
    }
}
