/*
 * After a drag, tilts the rotator to -15 or 0 degrees over 0.25 s. When it must fly, it replaces
 * itself with the "Gravity" model instead of running the standard gravity.
 */
using UnityEngine;

/// <summary>
/// Модель гравитации скейтборда-броненосца после перетаскивания
/// </summary>
public class BromPostDragPlacementModel : StandardGravityPlacementModel
{
	public override void Construct()
	{
		BromBehaviourModel baseChar = (BromBehaviourModel)m_Parent;
		TweenAdaptive.Begin(baseChar.GetRotatorTransform())
			.LocalRotation(baseChar.MustFly() ? new Vector3(0, 0, -15) : Vector3.zero, 0.25f)
			.Go();
		if (baseChar.MustFly())
		{
			m_Parent.CreatePlacementModel("Gravity", string.Empty, null);
		}
		else
		{
			base.Construct();
		}
	}
}
