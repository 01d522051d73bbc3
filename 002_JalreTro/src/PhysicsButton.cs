/*
 * Circle button that registers with PhysicsButtons on Init and rescales its radius to the
 * transform's current x scale on each Refresh.
 */
using UnityEngine;

public class PhysicsButton : PhysicsSingleCircle
{
	protected float m_InitialScale;
	protected float m_InitialRadius;

	#region Inits and defaults
	protected void Awake()
	{
		m_InitialScale = transform.lossyScale.x;
		m_InitialRadius = m_Radius;
	}
	protected override void Init()
	{
		base.Init();
		PhysicsButtons.Instance.AddButton(this);
	}
	#endregion


	#region Simulations
	public override void Refresh()
	{
		// Update radius scale
		float scale = transform.lossyScale.x;
		if (scale < 0.01f) scale = 0.01f;	// prevents a zero radius
		// The radius follows the scale ratio: initial scale 2 and radius 0.5, now at scale 1, give
		// a radius of 0.25.
		float dif = scale / m_InitialScale;
		m_Radius = m_InitialRadius * dif;
		base.Refresh();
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
