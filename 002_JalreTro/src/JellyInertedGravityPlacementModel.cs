/*
 * After a drag, slides the jelly sideways by its stored inertia with a push fading over one
 * second, and each frame tweens it toward the gravity fall position.
 */
using UnityEngine;

public class JellyInertedGravityPlacementModel : StandardGravityPlacementModel
{
	protected float m_Time = 1.0f;

    public override void FixedUpdate()
    {
        if (!m_Locked)
        {
            // Wobble stays active while unlocked.
            DynamicVerletSystem.SafeRunForSystem(GetTransform(), static s => s.SetActivity(true));
        }
        
        base.FixedUpdate();
    }

    public override void Update()
	{
		base.Update();
		Transform t = GetTransform();
		DynamicPosition p = t.GetComponent<DynamicPosition>();
		DynamicObject o = t.GetComponent<DynamicObject>();

        JellyInertionGravityPlacementModelParams par = (JellyInertionGravityPlacementModelParams)m_Parameters;
        Vector3 dest = p.GetGamePosition();
        par.m_Inertion.y = 0.0f;

        m_Time = Mathf.Clamp(m_Time - Time.deltaTime, 0.0f, 1.0f);
        // Example: m_Time 0.5, inertia (2,0) and a 0.02 s frame move it 0.14 units.
        dest += (Vector3)(m_Time * 7.0f *  par.m_Inertion * Time.deltaTime);
		p.SetGamePosition(dest);

		GravityManager.GravityFinalPosition gp =
			GravityManager.Instance.GetGravityFallPosition(this, o.GetMask());
		m_Position = gp.Position;
		float dist = Vector2.Distance(t.position, m_Position);
		// This tween time gives a speed of 6 units per second.
		float time = dist / 6.0f;
		TweenAdaptive.Begin(t).Position(m_Position, time, p).Go();
	}
}
