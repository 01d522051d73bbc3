/*
 * Serializable placement for one body part: local position, Euler rotation, scale, and whether the
 * part underneath is hidden.
 */
using UnityEngine;

[System.Serializable]
public class TransformStruct
{
    public Vector3 m_Position = new Vector3(0f, 0f, -0.01f);
    public Vector3 m_Rotation;
    public Vector3 m_Scale = new Vector3(1f, 1f, 1f);
    public bool m_HideUnder = true;

    /// <summary>
    /// m_HideUnder is not set here, so it keeps its initializer value of true.
    /// </summary>
    public TransformStruct(bool NegativeScale, bool NegativePosition)
    {
        m_Position = new Vector3(0f, 0f, (NegativePosition) ? -0.01f : 0.01f);
        m_Rotation = Vector3.zero;
        m_Scale = new Vector3((NegativeScale) ? -1 : 1, 1f, 1f);
    }

    public TransformStruct(Transform t)
    {
        m_Position = t.localPosition;
        m_Rotation = t.localEulerAngles;
        m_Scale = t.localScale;
    }
}
