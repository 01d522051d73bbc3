/*
 * Hat mount that exposes a no-glasses flag and a scale range (both ends default to 1) for other
 * code to read.
 */
using UnityEngine;

public class HatMount : Mount
{
    [SerializeField] protected bool m_NoGlasses = false;
    [SerializeField] protected float m_MinScale = 1;
    [SerializeField] protected float m_MaxScale = 1;

    public bool NoGlasses()
    {
        return m_NoGlasses;
    }

    public float GetMinScale()
    {
        return m_MinScale;
    }

    public float GetMaxScale()
    {
        return m_MaxScale;
    }
}
