/*
 * Registers the Drop placement model that Vulcano requests for each sweet it spawns.
 */
using UnityEngine;

public class SweetsBehaviourModel : StandardDynamicBehaviourModel {
	public SweetsBehaviourModel() : base() {
		Add("Drop", typeof(ObjectDropPlacementModel));
	}
}
