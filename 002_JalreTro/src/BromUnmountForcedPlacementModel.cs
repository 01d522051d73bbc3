/*
 * On forced unmount, tilts the rotator over 0.25 s to the flying or ground angle. While flying it
 * switches to "Gravity" instead of running the base unmount.
 */
using UnityEngine;

/// <summary>
/// Модель принудительного снятия с броненосца
/// </summary>
public class BromUnmountForcedPlacementModel : StandardForcedUnmountPlacementModel
{
	public override void Construct()
	{
		BromBehaviourModel baseChar = (BromBehaviourModel)m_Parent;
		TweenAdaptive.Begin(baseChar.GetRotatorTransform())
			.LocalRotation(baseChar.MustFly() ? new Vector3(0, 0, -15) : Vector3.zero, 0.25f)
			.Go();
		
		if (baseChar.MustFly())
		{
			// если мы в полете - то не надо стоять на месте - а надо оставаться в полете
			m_Parent.CreatePlacementModel("Gravity", string.Empty, null);
		}
		else
		{
			base.Construct();
		}
	}
}
