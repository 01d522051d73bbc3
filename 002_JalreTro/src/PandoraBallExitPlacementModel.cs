/*
 * During the exit flight the ball's clicks are disabled, and they are re-enabled on teardown.
 * Instant finalization instead sends the ball back to the start marker and finalizes that flight
 * at once.
 */
using UnityEngine;

public class PandoraBallExitPlacementModel : PandoraBallAutoFlyPlacementModel
{
	public override void Construct()
	{
		base.Construct();

		((PandoraBallBehaviourModel)m_Parent).EnableClick(false);
	}

	public override void Destruct()
	{
		((PandoraBallBehaviourModel)m_Parent).EnableClick(true);

		base.Destruct();
	}

	public override void InstantFinalization()
	{
		PlacementModelBase model = PandoraBallDownPlacementModel.ReturnBall(true, m_Parent);

		if (model != null)
			model.InstantFinalization();
	}
}
