/*
 * Refreshes m_Body every tenth fixed frame and switches the body on or off under this component's
 * hash, so this source can be withdrawn separately from others.
 */
using UnityEngine;

public class UpdateColliderWhenVisible : AdvancedMonoBehaviour
{
    [SerializeField]
    protected PhysicsBody m_Body;
    private void FixedUpdate()
    {
        if (AdvancedTime.Instance.GetFixedFrame() % 10 == 0)
        {
            m_Body.Refresh();
        }
    }
    private void OnEnable()
    {
        m_Body.EnableBy(true, this.GetHashCode().ToString());
    }
    private void OnDisable()
    {
        m_Body.EnableBy(false, this.GetHashCode().ToString());
    }
}
