/*
 * Turns the DynamicVerletSystem for this transform off in the menu pose and back on for play;
 * unlike the other switches it skips the shared SelificatorBase steps.
 */
using UnityEngine;

public class DynamicVerletSystemSelectificator : SelificatorBase
{
	public override void SetGui ()
	{
		DynamicVerletSystem.SafeRunForSystem(transform, s => s.SetActivity(false));
	}

	public override void SetGame ()
	{
		DynamicVerletSystem.SafeRunForSystem(transform, s => s.SetActivity(true));
	}
}
