/*
 * Toggling enables the physics bodies under the on-transforms and disables those under the
 * off-transforms, or the reverse. A reveal that is not silent also makes child characters play a
 * delayed expression.
 */
using UnityEngine;

public class HiddenCharacterBush2 : ClickAnd2StateAnimation
{
	[SerializeField]
	protected Transform[] m_OnBodies;

	[SerializeField]
	protected Transform[] m_OffBodies;

	[SerializeField]
	protected ExpressionType m_RevealExpression;

	[SerializeField]
	protected float m_RevealDelay;

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);

		foreach(Transform onBody in m_OnBodies)
		{
			StaticRunChilds(onBody, (PhysicsBody pb) =>
			{
				pb.EnableBy(on, GetHashCode().ToString());
			});
		}

		foreach(Transform offBody in m_OffBodies)
		{
			StaticRunChilds(offBody, (PhysicsBody pb) =>
			{
				pb.EnableBy(!on, GetHashCode().ToString());
			});
		}

		// Only an audible reveal plays the expression; silent restores and hiding skip it.
		if(on && !silent)
		{
			RunChilds((CharacterEmotions e) =>
			{
				e.ClearCoolDowns();
				e.PlayExpressionDelayed(m_RevealExpression, m_RevealDelay, false, false);
			});
		}
	}
}
