/*
 * Leg mount that restores width 1 whenever it is unmounted or reset; SetWidth is an empty hook for
 * subclasses.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class LegMount : Mount
{
    public virtual void SetWidth(float w)
    {
        
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        SetWidth(1f);
    }

    public override void ResetState()
    {
        base.ResetState();
        SetWidth(1f);
    }
}
