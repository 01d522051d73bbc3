/*
 * After the base snap, plays the take-off sound through StartFly on the parent object's
 * BromBehaviourModel.
 */
using UnityEngine;

/// <summary>
/// Снаппер-холдер броненосца - при снэпе запускает звук взлёта
/// </summary>
public class BromSnapperHolder : ScateboardSnapperHolder
{
	[SerializeField] protected Vector3 m_Displacement;
	[SerializeField] protected PhysicsBody m_SnapperBody;

	public override void Snap(Snapper snapper)
	{
		base.Snap(snapper);

		GetParentObject().Run<BromBehaviourModel>((BromBehaviourModel b) =>
		{
			b.StartFly();
		});
	}
}
