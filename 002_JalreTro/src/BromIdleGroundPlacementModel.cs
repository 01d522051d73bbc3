/*
 * Tilts the rotator to -15 or 0 degrees over 0.25 s. It then hands over to the "Idle" model when
 * it must fly, or stands as usual otherwise.
 */
using UnityEngine;

/// <summary>
/// Класс-стойка броненосца на земле
/// </summary>
public class BromIdleGroundPlacementModel : StandardIdlePlacementModel
{
	public override void Construct()
	{
		BromBehaviourModel baseChar = (BromBehaviourModel)m_Parent;
		TweenAdaptive.Begin(baseChar.GetRotatorTransform())
			.LocalRotation(baseChar.MustFly() ? new Vector3(0, 0, -15) : Vector3.zero, 0.25f)
			.Go();
		if (baseChar.MustFly())
		{
			m_Parent.CreatePlacementModel("Idle", string.Empty, null);
		}
		else
		{
			base.Construct();
		}
	}
}
