/*
 * Loads paste onto a brush. The collider callbacks remember the first ToothBrush that touches this
 * object. While this object is held, ActionStay gives that brush paste with a sound if it has
 * none.
 */
using UnityEngine;

public class ToothPaste : InteractableObject
{
    protected ToothBrush m_Brush;

    public override void ColliderEnters(PhysicsBody p)
    {
        if (m_Brush == null)
        {
            AdvancedMonoBehaviour.StaticRun(p.GetRoot().transform, delegate (ToothBrush tp)
            {
                m_Brush = tp;
            });
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        if (m_Brush != null)
        {
            AdvancedMonoBehaviour.StaticRun(p.GetRoot().transform, delegate (ToothBrush tp)
            {
                // Only the remembered brush clears the reference, so another brush leaving does
                // not drop the first one.
                if (m_Brush == tp)
                {
                    m_Brush = null;
                }
            });
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        if (!(m_Brush == null) && !m_Brush.HasPaste())
        {
            m_Brush.EnableToothPaste(value: true, silent: false);
            SoundManager.Instance.CreateAudio(CastleSounds.Floor3.Shampoo, 0f, loop: false, base.transform, fade: true);
        }
    }
}
