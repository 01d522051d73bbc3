/*
 * Before falling under gravity, the ball checks whether it is in the play area. Outside it, the
 * ball's mount is cleared, its forced lock is released and it is sent flying back to the start
 * marker. Exit does the same toward the exit marker, but it always clears inertia and uses the
 * Exit placement. The play area is wherever a ray hits a body carrying the no-return marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class PandoraBallDownPlacementModel : StandardGravityPlacementModel
{
	public override void Construct()
	{
		// Gravity runs only when the ball is not outside the play area.
		if (PlayGroundTest(GetTransform().position, m_Parent, true) == null)
			base.Construct();
	}

	public static bool IsBallOutsidePlayground(Vector3 position)
	{
		List<PhysicsBody> bodies = PhysicsBroadphase.Instance.Ray(position, PhysicsBodyType.Others);

		foreach (PhysicsBody body in bodies)
		{
			// One marked body under the point is enough to count as inside; an empty hit list
			// means outside.
			if (body.GetComponent<PandoraBallNoReturnMarker>() != null)
				return false;
		}

		return true;
	}

	public static PlacementModelBase PlayGroundTest(Vector3 position, BehaviourModelBase model, bool clearInertion)
	{
		if (IsBallOutsidePlayground(position))
		{
			return ReturnBall(clearInertion, model);
		}

		return null;
	}

	public static PlacementModelBase ExitBall(BehaviourModelBase model)
	{
		PandoraBallExitMarker exitMarker = MonoBehaviour.FindObjectOfType<PandoraBallExitMarker>();

		if (exitMarker != null)
		{
			CharacterTrigger trigger = model.GetComponent<BodyMount>().GetTrigger();

			if (trigger != null)
			{
				trigger.UnMountForcedAll();
			}

			ColorDragonCallBase ciBase = exitMarker.GetComponent<ColorDragonCallBase>();

			((LeviathanInertionBehaviourModel)model).SetInertionVector(Vector2.zero);

			model.UnLockForced();

			return model.CreatePlacementModel("Exit", string.Empty, new LeviathanInertionCallParameters(ciBase));
		}

		return null;
	}

	public static PlacementModelBase ReturnBall(bool clearInertion, BehaviourModelBase model)
	{
		// Without a start marker nothing happens and null is returned.
		PandoraBallStartMarker exitMarker = MonoBehaviour.FindObjectOfType<PandoraBallStartMarker>();

		if (exitMarker != null)
		{
			CharacterTrigger trigger = model.GetComponent<BodyMount>().GetTrigger();

			if (trigger != null)
			{
				trigger.UnMountForcedAll();
			}

			ColorDragonCallBase ciBase = exitMarker.GetComponent<ColorDragonCallBase>();

			if (clearInertion)
				((LeviathanInertionBehaviourModel)model).SetInertionVector(Vector2.zero);

			model.UnLockForced();

			return model.CreatePlacementModel("AutoFly", string.Empty, new LeviathanInertionCallParameters(ciBase));
		}

		return null;
	}
}
