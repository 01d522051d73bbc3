/*
 * Turns physics on only for hats whose root sits above m_Treshhold, keyed by this holder's hash,
 * and turns it back on for a released hat.
 */
using UnityEngine;

public class HatsAnimationSnapperHolder : SnapperHolder
{
	[SerializeField]
	protected Transform m_Treshhold;

	public void MoveMade()
	{
		Vector3 tp = m_Treshhold.position;
		this.RunChilds<PhysicsBody>(b =>
			{
				bool e = b.GetRoot().transform.position.y > tp.y;
				b.EnableBy(e, GetHashCode().ToString());
			});
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		snapper.GetParentObject().RunChilds<PhysicsBody>(b =>
			{
				b.EnableBy(true, GetHashCode().ToString());
			});
	}

	public override void PostLoad()
	{
		base.PostLoad();
		// Reapplies the threshold after loading.
		MoveMade();
	}
}
