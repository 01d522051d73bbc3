/*
 * Registers PapugaGravityPlacementModel as the model used for the PostDrag placement.
 */
using UnityEngine;

public class PapugaBehaviourModel : PrimitiveCharacterBehaviourModel
{
	public PapugaBehaviourModel()
		: base()
	{
		Add("PostDrag", typeof(PapugaGravityPlacementModel), null);
	}
}
