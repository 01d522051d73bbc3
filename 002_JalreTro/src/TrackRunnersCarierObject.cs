/*
 * A runner that drives a shared carrier transform instead of its own object. The carrier's physics
 * bodies are enabled only while it travels.
 */
using UnityEngine;

public class TrackRunnersCarierObject : TrackRunner
{
	protected Transform m_Transform;

	public void SetTransform(Transform t)
	{
		m_Transform = t;

		StaticRunChilds<PhysicsBody> (m_Transform, delegate(PhysicsBody b)
		{
			b.EnableBy(false, "Track");
		});
	}

	protected override void PassOrentation (int orent)
	{

	}

	protected override void PassPosition (Vector3 position)
	{
		m_Transform.position = position + new Vector3(0,0,-0.1f);
	}

	protected override void PassScale (Vector3 scale)
	{
		// Taking the absolute y keeps negative point scales from flipping the carrier.
		scale.y = Mathf.Abs(scale.y);
		m_Transform.localScale = scale;
	}

	protected override void PassRotation (Vector3 rotation)
	{
		// No rotation is applied here; the bodies are only refreshed. This happens only for
		// directing sources, because Update calls it only in that case.
		StaticRunChilds<PhysicsBody> (m_Transform, delegate(PhysicsBody b)
		{
			b.Refresh();
		});
	}

	protected override void MoveEnd ()
	{
		PassScale (Vector3.zero);
		StaticRunChilds<PhysicsBody> (m_Transform, delegate(PhysicsBody b)
		{
			b.EnableBy(false, "Track");
		});
		m_Runners.Unregister (this);
		// Only this component is destroyed, so the carrier and the sources remain for the next
		// wave.
		Destroy (this);
	}

	protected override void MoveStart ()
	{
		StaticRunChilds<PhysicsBody> (m_Transform, delegate(PhysicsBody b)
		{
			b.EnableBy(true, "Track");
		});
	}
}
