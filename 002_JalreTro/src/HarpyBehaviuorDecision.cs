/*
 * Decision set for the harpy: adds the snapped-fly flag and swaps the central decision for the
 * harpy version.
 */
using UnityEngine;


public class HarpyBehaviuorDecision : CharacterBehaviourDecision
{
    public HarpyBehaviuorDecision() : base()
    {
        Add(new SnapedFlyDecisionType());
        Remove<CentralBehaviourDecisionType>();
        Add(new HarpyCentralBehaviourDecisionType());
    }
}
