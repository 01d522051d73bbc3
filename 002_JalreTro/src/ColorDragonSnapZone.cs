/*
 * Snap area that exposes two parts: its holder, whose direction sets the wanted facing, and its
 * body, which ColorDragonInputPlacementModel tests against the dragged dragon.
 */
using UnityEngine;
public class ColorDragonSnapZone : InteractableObject
{
    [SerializeField]
    protected DragonLeftRightSnapperHolder m_Holder;
    [SerializeField]
    protected PhysicsBody m_Body;
    public PhysicsBody GetBody()
    {
        return m_Body;
    }
    public DragonLeftRightSnapperHolder GetHolder()
    {
        return m_Holder;
    }
}
