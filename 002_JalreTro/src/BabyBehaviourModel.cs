/*
 * Character behaviour model that maps the IdleGround state to the baby idle placement model.
 */
using UnityEngine;

public class BabyBehaviourModel : PrimitiveCharacterBehaviourModel {

    public BabyBehaviourModel() {
        Add("IdleGround", typeof(BabyIdlePlacementModel));
    }
}
