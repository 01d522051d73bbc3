/*
 * Dragging model that turns the dragged dragon to the facing a snap zone asks for, while the
 * pointer is held and once the zone's body overlaps the dragon. Zones are collected once per drag
 * in Construct.
 */
using System;
using UnityEngine;
public class ColorDragonInputPlacementModel : InputCharacterDraggingPlacementModel
{
    protected ColorDragonSnapZone[] m_Zones;
    public override void Construct()
    {
        base.Construct();
        m_Zones = UnityEngine.Object.FindObjectsOfType<ColorDragonSnapZone>();
    }
    public override void InputActionStay(Vector2 worldPos)
    {
        base.InputActionStay(worldPos);
        foreach (ColorDragonSnapZone z in m_Zones)
        {
            ObjectBase o = m_Parent.GetParentObject();
            o.Run<FlipObjectDragger>(delegate(FlipObjectDragger d)
            {
                DragonLeftRightSnapperHolder h = z.GetHolder();
                bool defaultFlip = d.GetFlip();
                bool setFlip = defaultFlip;
                // Left wants no flip and Right wants a flip; any other direction keeps the current
                // facing.
                if (h.GetDirection() == HorseSnapDirection.Left)
                {
                    setFlip = false;
                }
                if (h.GetDirection() == HorseSnapDirection.Right)
                {
                    setFlip = true;
                }
                // The collision query runs only when the facing would change.
                if (setFlip != defaultFlip)
                {
                    PhysicsBody body = z.GetBody();
                    body.Refresh();
                    foreach (PhysicsBody cb in PhysicsBroadphase.Instance.GetCollisions(body, PhysicsBodyType.Click))
                    {
                        if (cb.GetRoot().GetComponent<ObjectBase>() == o)
                        {
                            d.SetFlip(setFlip);
                            // Leaves only this delegate, so the loop still checks the remaining
                            // zones and a later matching zone can override the flip.
                            return;
                        }
                    }
                }
            });
        }
    }
}
