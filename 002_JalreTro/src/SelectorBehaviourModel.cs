/*
 * Maps the "InputDown" event to SelectorDraggingPlacementModel for the selection window.
 */
using UnityEngine;

public class SelectorBehaviourModel : BehaviourModelBase
{
	public SelectorBehaviourModel ()
	{
		Add("InputDown", typeof(SelectorDraggingPlacementModel));
	}
}
