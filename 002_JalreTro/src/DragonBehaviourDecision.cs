/*
 * Decision set of a dragon: the dragon central decision, the snapped flag and the snapped-fly
 * flag that a rider switches on.
 */
using UnityEngine;

public class DragonBehaviourDecision : BehaviourDecisionBase
{
    public DragonBehaviourDecision()
    {
        Add(new DragonCentralBehaviourDecisionType());
        Add(new SnappedDecisionType());
        Add(new SnapedFlyDecisionType());
    }
}
