/*
 * Snap spot that applies a bath function, water by default, to snapped items. When the wet flag is
 * set it runs the function's snap and release hooks; clearing the flag releases the items still
 * snapped. Every physics step it runs the function on one snapped item.
 */
using UnityEngine;

public class BathtubSH : SnapperHolder
{
    [SerializeField]
    protected bool m_SetWet;
    [SerializeField]
    protected bool m_RemovePutos = true;
    protected BathFunction m_Function = new WaterFunction();

    /// <summary>
    /// Refreshed after each snap and release, so it is null once the holder is empty.
    /// </summary>
    protected Snapper m_SnappedObject;

    public void SetWet(bool e)
    {
        this.m_SetWet = e;
        if (e)
            this.Resnap();
        else
            foreach (Snapper s in this.GetSnappedSnappers())
                if (s != null)
                    m_Function.Release(s);
    }

    public void Resnap()
    {
        foreach (Snapper s in this.GetSnappedSnappers())
        {
            if (s != null)
            {
                m_Function.SnapSilent(s);
            }
        }
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        if (m_SetWet)
        {
            m_Function.SnapSilent(snapper);
        }

        m_SnappedObject = this.GetAnySnappedSnapper();
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        if (m_SetWet)
        {
            m_Function.Release(snapper);
        }

        m_SnappedObject = this.GetAnySnappedSnapper();
    }

    protected virtual void FixedUpdate()
    {
        if (m_SnappedObject != null)
        {
            m_Function.FixedUpdate(m_SnappedObject);
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        m_SnappedObject = null;
    }

    public void SetFunction(BathFunction function)
    {
        m_Function = function;
        // Resnap applies the new function even when the wet flag is off.
        this.Resnap();
    }
}
