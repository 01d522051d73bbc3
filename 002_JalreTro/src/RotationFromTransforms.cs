/*
 * Each frame sets this object's local z rotation to the negated Angle of the vector from m_Center
 * to m_Direction.
 */
using UnityEngine;

public class RotationFromTransforms : MonoBehaviour
{
    [SerializeField]
    protected Transform m_Center;
    [SerializeField]
    protected Transform m_Direction;
    
    void Update()
    {
        float angle = ((Vector2)m_Direction.position - (Vector2)m_Center.position).Angle();
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
    }
}
