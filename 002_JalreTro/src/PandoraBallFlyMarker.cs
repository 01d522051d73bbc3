/*
 * Flight zone: inside it the ball skips horizontal damping if m_XLimitation is set, and upward
 * damping otherwise.
 */
using UnityEngine;

public class PandoraBallFlyMarker : PandoraBallMarker
{
    [SerializeField] protected bool m_XLimitation;

    public bool IsXLimitation() {
        return m_XLimitation;
    }
}
