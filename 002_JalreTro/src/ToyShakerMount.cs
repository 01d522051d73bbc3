/*
 * Departable mount that, after the base handling, switches the character's ToyShaker decision on
 * when mounted, including silent mounts, and off when unmounted.
 */
using UnityEngine;

public class ToyShakerMount : DepartableAM
{
    public override void OnMountedSilent(CharacterTrigger ct)
    {
        base.OnMountedSilent(ct);
        ct.GetParentCharacter().Run<BehaviourDecisionBase>(d => d.Get<ToyShakerDecisionType>().SetOn(true));
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        ct.GetParentCharacter().Run<BehaviourDecisionBase>(d => d.Get<ToyShakerDecisionType>().SetOn(false));
    }
}
