/*
 * Maps the 'InputDown' entry to UniversalSelectorDraggingPlacementModel, with null as the third
 * argument.
 */
using UnityEngine;

public class UniversalSelectorBehaviourModel : BehaviourModelBase
{
    public UniversalSelectorBehaviourModel()
    {
        Add("InputDown", typeof(UniversalSelectorDraggingPlacementModel), null);
    }
}
