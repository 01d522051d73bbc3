/*
 * Marks a cloud and remembers the local z it was placed at, so movers that rewrite its position
 * can keep it on its original depth layer.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    protected float m_OriginalZ;
    protected bool m_Stored;

    protected void Awake()
    {
        Store();
    }

    /// <summary>
    /// Also answers correctly when called from another component's Awake that runs first.
    /// </summary>
    public float GetOriginalZ()
    {
        Store();
        return m_OriginalZ;
    }

    protected void Store()
    {
        if (!m_Stored)
        {
            m_Stored = true;
            m_OriginalZ = transform.localPosition.z;
        }
    }
}
