/*
 * Capsule body that registers with PhysicsButtons on Init and unregisters on destroy when that
 * manager still exists.
 */
using UnityEngine;

public class PhysicsButtonCapsule : PhysicsCapsule
{
	#region Inits and defaults
	protected override void Init()
	{
		base.Init();
		PhysicsButtons.Instance.AddButton(this);
	}
	#endregion


	#region Destructor for remove refresh callback
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (PhysicsButtons.Instance != null)
		{
			PhysicsButtons.Instance.RemoveButton(this);
		}
	}
	#endregion
}
