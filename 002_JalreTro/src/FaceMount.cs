/*
 * Face mount that exposes left and right anchor transforms and a minimum and maximum scale for
 * other code to read, with no behaviour beyond the base mount.
 */
using UnityEngine;

public class FaceMount : Mount
{
    [SerializeField]
    protected Transform m_Left;
    [SerializeField]
    protected Transform m_Right;
    [SerializeField]
    protected float m_MinScale;
    [SerializeField]
    protected float m_MaxScale;

    public float GetMinScale()
    {
        return m_MinScale;
    }

    public float GetMaxScale()
    {
        return m_MaxScale;
    }

    public Transform GetLeft()
    {
        return m_Left;
    }

    public Transform GetRight()
    {
        return m_Right;
    }
}
