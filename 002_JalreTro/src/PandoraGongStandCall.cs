/*
 * Sends dragons to a gate with the "DirectGates" placement after filtering out non-dragons and
 * those the "DirectGates" check removes. Each dragon faces this object and resolves only within
 * 0.2 horizontally and 0.05 vertically of its target.
 */
using System.Collections.Generic;
using UnityEngine;
public class PandoraGongStandCall : ColorDragonStandCall
{
    protected override void Remove(List<BehaviourModelBase> f)
    {
        RemoveNonDragons(f);
        RemoveCalledBy(f, "DirectGates");
    }
    protected override string GetPlacementModelName()
    {
        return "DirectGates";
    }
    public override void FlyerStart(CallBaseParameters prm)
    {
        base.FlyerStart(prm);
        prm.Center = transform.position;
        prm.ResolveDistance = new Vector2(0.2f, 0.05f);
    }
}
