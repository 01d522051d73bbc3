/*
 * Diamond behaviour that adds the arcing "Drop" placement model.
 */
using UnityEngine;


	
public class DiamondBehaviourModel : StandardDynamicBehaviourModel
{
    public DiamondBehaviourModel()
    {
        Add("Drop", typeof(ObjectDropPlacementModel));
    }
}
