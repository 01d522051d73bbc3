/*
 * Stores two serialized strings, m_Mesh and m_Structure, which SetInfo always sets together.
 */
using UnityEngine;

public class SvgCombiner : MonoBehaviour
{
    [SerializeField] protected string m_Mesh;
    [SerializeField] protected string m_Structure;

    public void SetInfo(string m, string s)
    {
        m_Mesh = m;
        m_Structure = s;
    }
}
