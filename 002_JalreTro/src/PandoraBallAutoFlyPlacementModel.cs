/*
 * Runs the base auto-flight only when parameters are set, then unregisters it from
 * ColorDragonLogic when that instance exists.
 */
using UnityEngine;

public class PandoraBallAutoFlyPlacementModel : LeviathanInertionAutoFlyPlacementModel
{
	public override void Construct()
	{
		if (m_Parameters != null)
		{
			base.Construct();

			if (ColorDragonLogic.Instance != null)
				ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
		}
	}
}
