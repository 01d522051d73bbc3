/*
 * On snap, clears the snapped object's flip and disables all of its child physics bodies except
 * OutDoor ones. It re-enables the same bodies on release.
 */
using UnityEngine;

/// <summary>
/// snapper-holder - который не отходит от трансформа снаппера snapper
/// </summary>
public class UniversalVerticalSnappreHolder : TransformMustSnapperHolder
{
	
	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);

		snapper.GetParentObject().Run<FlipObjectDragger>(
			(FlipObjectDragger f) => f.SetFlip(false));
		
		snapper.GetParentObject().RunChilds<PhysicsBody>(
			(PhysicsBody b) =>
			{
				if (b.GetBodyType() != PhysicsBodyType.OutDoor)
				{
					// Keyed by this holder's hash, so the enable in Release pairs with this
					// disable.
					b.EnableBy(false, GetHashCode().ToString());
				}
			});
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		
		snapper.GetParentObject().RunChilds<PhysicsBody>(
			(PhysicsBody b) =>
			{
				if (b.GetBodyType() != PhysicsBodyType.OutDoor)
				{
					b.EnableBy(true, GetHashCode().ToString());
				}
			});
	}
}
