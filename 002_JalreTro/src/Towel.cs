/*
 * A towel that shows its closed model when idle and its opened model while pressed. Init passes
 * WetEffect to SetType for the drag interaction. Switching models also turns the physics bodies
 * under each model on or off. The interaction overrides clean any wet effect that is still on once
 * an interaction ends.
 */
using UnityEngine;

public class Towel : LoopSoundWhileDraggingWithInteractionTargets
{
    [SerializeField]
    protected Transform m_OpenedTransform;

    [SerializeField]
    protected Transform m_ClosedTransform;

    protected override void Init()
    {
        base.Init();
        SetType(typeof(WetEffect));
        SetVisualPacked(folded: true);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        SetVisualPacked(folded: false);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        SetVisualPacked(folded: true);
    }

    public void SetVisualPacked(bool folded)
    {
        SetTransformActive(folded, m_ClosedTransform);
        SetTransformActive(!folded, m_OpenedTransform);
    }

    protected void SetTransformActive(bool a, Transform t)
    {
        // Showing activates the object before enabling its bodies, and hiding disables the bodies
        // before deactivating it. The same hash-code key string is used both ways.
        if (a)
        {
            t.gameObject.SetActive(value: true);
            AdvancedMonoBehaviour.StaticRunChilds(t, delegate (PhysicsBody b)
            {
                b.EnableBy(enable: true, GetHashCode().ToString());
            });
            return;
        }
        AdvancedMonoBehaviour.StaticRunChilds(t, delegate (PhysicsBody b)
        {
            b.EnableBy(enable: false, GetHashCode().ToString());
        });
        t.gameObject.SetActive(value: false);
    }

    protected override void InteractionUpdate(object tt, InteractionTimeEntity e, float val)
    {
        WetEffect wetEffect = (WetEffect)tt;
        if (!wetEffect.IsContinuesOn())
        {
            base.InteractionUpdate(wetEffect, e, val);
        }
        if (!wetEffect.IsOn())
        {
            e.m_Time = float.MinValue;
        }
    }

    protected override bool InteractionMustBeFinished(object tt, InteractionTimeEntity e)
    {
        WetEffect wetEffect = (WetEffect)tt;
        // Always reports the interaction as finished. A wet effect that is still on gets cleaned
        // at that moment.
        if (wetEffect.IsOn())
        {
            wetEffect.Cleaned();
        }
        return true;
    }
}
