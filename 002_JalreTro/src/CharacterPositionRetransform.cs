/*
 * Each frame copies the target's local position onto m_Cur but keeps m_Cur's previous world z.
 */
using UnityEngine;

public class CharacterPositionRetransform : MonoBehaviour
{
    [SerializeField]
    protected Transform m_Cur;
    [SerializeField]
    protected Transform m_Target;

    protected void LateUpdate()
    {
        Vector3 cur = m_Cur.position;
        Vector3 final = m_Target.localPosition;
        m_Cur.localPosition = final;
        final = m_Cur.position;
        final.z = cur.z;
        m_Cur.position = final;
    }
}
