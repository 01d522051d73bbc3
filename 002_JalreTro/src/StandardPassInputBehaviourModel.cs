/*
 * Model whose only key is InputDown, mapped to the pass-input placement model; GetState returns
 * null, so nothing is saved.
 */
using UnityEngine;

public class StandardPassInputBehaviourModel : BehaviourModelBase {

    public StandardPassInputBehaviourModel() {
        Add("InputDown", typeof(StandardPassInputPlacementModel), null);
    }
    public override StateMicroSaveData GetState() {
        return null;
    }
    
}
