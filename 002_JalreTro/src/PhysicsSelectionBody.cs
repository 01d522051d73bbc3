/*
 * A capsule body whose enable and disable hooks do nothing. It joins or leaves the physics only
 * through SetOwnEnable, and it always leaves when destroyed.
 */
using UnityEngine;

public class PhysicsSelectionBody : PhysicsCapsule
{
    protected override void DoEnable()
    {

    }

    protected override void DoDisable()
    {

    }

    public void SetOwnEnable(bool e)
    {
		if (e)
		{
			base.DoEnable();
		}
		else
		{
			base.DoDisable();
		}
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        base.DoDisable();
    }
}
