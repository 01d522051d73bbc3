/*
 * A track source that moves one existing carrier object along the track instead of spawning
 * prefabs.
 */
using UnityEngine;

public class TrackCarierObjectRunnerSource : TrackRunnersSourceBase
{
	[SerializeField] protected Transform m_CarierObjectTransform;

	public void PostLoad()
	{
		// The carrier stays hidden at zero scale, with its bodies off, until a runner picks it up.
		m_CarierObjectTransform.localScale = Vector3.zero;
		AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody> (m_CarierObjectTransform, delegate(PhysicsBody b)
		{
			b.EnableBy(false, "Track");
		});
	}

	public override void StartRunner (GameObject prefab, float delay,TrackRunners r, SoundType sound)
	{
		// The runner is a component added to this same object, so the prefab argument plays no
		// part.
		TrackRunnersCarierObject t = gameObject.AddComponent<TrackRunnersCarierObject>();
		t.SetTransform (m_CarierObjectTransform);
			t.Init (r,this, m_Delay + delay, Random.Range (0.85f, 1.15f), m_Directing, sound);
	}
}
