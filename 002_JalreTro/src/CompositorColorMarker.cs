/*
 * Moves the marker's transform to a given world position.
 */
using UnityEngine;

public class CompositorColorMarker : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_Transform;

    public void SetPosition(Vector3 position)
    {
        m_Transform.position = position;
    }
}
