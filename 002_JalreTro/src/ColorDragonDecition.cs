/*
 * Removes the DragonCentralBehaviourDecisionType entry, then adds ColorDragonCentralDEcisionType
 * and BothHandsDecisionType.
 */
using UnityEngine;
public class ColorDragonDecition : DragonBehaviourDecision
{
    public ColorDragonDecition()
    {
        this.Remove<DragonCentralBehaviourDecisionType>();
        Add(new ColorDragonCentralDEcisionType());
        Add(new BothHandsDecisionType());
    }
}
