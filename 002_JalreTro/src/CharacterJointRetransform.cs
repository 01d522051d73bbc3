/*
 * Keeps a joint at distance m_Length along its starting direction, in edit mode too. Initial local
 * (3, 4) with length 10 becomes (6, 8); z is kept.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CharacterJointRetransform : MonoBehaviour
{
    [SerializeField]
    protected Transform m_Transform;
    [SerializeField]
    protected float m_Length;
    protected Vector3 m_InitialLocalPosition;
    protected Vector2 m_Direction;

    protected void Awake()
    {
        m_InitialLocalPosition = m_Transform.localPosition;
        // Only x and y of the starting local position make up the direction.
        m_Direction = m_InitialLocalPosition;
        m_Direction.Normalize();

    }

    protected void LateUpdate()
    {
        if(m_Transform!=null)
        {
            var v = m_Transform.localPosition;
            v.x= m_Length * m_Direction.x;
            v.y= m_Length * m_Direction.y;
            m_Transform.localPosition = v;
        }
    }
}
