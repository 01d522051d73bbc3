using UnityEngine;

/// <summary>
/// Options for a sail-in. Fast jumps a displaced ship to the sail-out distance first, RopeOn sets
/// the hook on the platform at the start, and FromMouseRelease skips the session lock.
/// </summary>
public class ShipSailInPlacementModelParams : PlacementModelBaseParams
{
	public bool Fast;
	public bool RopeOn;
	public bool FromMouseRelease;
	
	public ShipSailInPlacementModelParams(bool fast, bool ropeOn, bool mouseRelease = false)
	{
		Fast = fast;
		RopeOn = ropeOn;
		FromMouseRelease = mouseRelease;
	}
}

/// <summary>
/// Brings the ship back to its initial X. It starts from the stored inertion (clamped to ±0.05) and
/// steers the velocity toward the remaining gap each frame. The step shrinks once the ship is
/// within one unit. When the gap drops below 0.02 it hooks the rope, clears inertion, unlocks and
/// restores the default placement model. It registers with FrameManager in Construct and
/// unregisters in Destruct under the same key.
/// </summary>
public class ShipSailInPlacementModel : StandardStaticPlacementModelBase
{
	protected float m_Velocity;
	protected Vector3 m_Position;
	protected bool m_SailedIn;
	
	public override void Construct()
	{
		base.Construct();

		if (m_Parameters != null)
		{
			ShipSailInPlacementModelParams p = (ShipSailInPlacementModelParams) m_Parameters;
			RunChilds<ShipHook>(delegate(ShipHook h) { h.SetHookOnPlatform(p.RopeOn, p.Fast); });
		}
		
		if (m_Parameters != null && ((ShipSailInPlacementModelParams)m_Parameters).Fast)
		{
			ShipDynamicBehaviourModel bm = (ShipDynamicBehaviourModel)m_Parent;
			// Only a ship more than 0.05 from home is moved out. It is placed m_OutDistance away
			// on its facing side, for example initial x 0, distance 8 and right-facing gives x 8.
			if (Vector3.Distance(bm.GetInitialPosition(), GetTransform().position) > 0.05f)
			{
				GetTransform().position = bm.GetInitialPosition() + new Vector3(bm.IsRightDirection() ? bm.GetOutDistance() : -bm.GetOutDistance(), 0, 0);
			}
		}

		m_Position = GetTransform().position;

		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		m_Velocity = parentBehaviourModel.GetInertion();
		// Carries drag momentum in, capped like the travel speed.
		m_Velocity = Mathf.Clamp(m_Velocity, -0.05f, 0.05f);

		if (m_Parameters == null || !((ShipSailInPlacementModelParams) m_Parameters).FromMouseRelease)
		{
			m_Parent.LockBySession("SailInLock");
		}
		
		SetProcessing(true);
		FrameManager.Instance.Register("ship_in_" + GetHashCode());

		RunChilds<ShipMoving>(delegate(ShipMoving m) { m.Sailing(true); });

	}

	public override void Update()
	{
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		float delta = parentBehaviourModel.GetInitialPosition().x - m_Position.x;
		float deltaAbs = Mathf.Abs(delta);
		// Stops sailing once at 0.03, before the 0.02 finish threshold, and only once.
		if (!m_SailedIn && deltaAbs < 0.03f)
		{
			RunChilds<ShipMoving>(delegate(ShipMoving m) { m.Sailing(false); });
			m_SailedIn = true;
		}
		
		if (deltaAbs > 0.02f)
		{
			// f scales the step down inside one unit of home. For example, gap 5 with velocity
			// 0.05 moves 0.05 per frame, while gap 0.5 moves 0.025.
			float f = Mathf.Clamp(deltaAbs, 0, 1);

			delta = Mathf.Clamp(delta, -0.05f, 0.05f);
		
			float currentDelta = f * m_Velocity;

			parentBehaviourModel.SetInertion(currentDelta);
			
			// The step above uses the velocity from before this adjustment. The velocity turns
			// toward the clamped gap at 0.1 per second.
			m_Velocity = Mathf.MoveTowards(m_Velocity, delta, 0.1f * Time.deltaTime);
		
			m_Position.x += currentDelta;

			GetTransform().position = m_Position;

			RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.Refresh(); });
		}
		else
		{
			Finalization();
		}
	}

	/// <summary>
	/// Clears the lock taken in Construct. When FromMouseRelease meant no lock was taken, the
	/// unlock still runs.
	/// </summary>
	protected void Finalization()
	{
		RunChilds<ShipHook>(delegate(ShipHook h) { h.SetHookOnPlatform(true, false); });
		((ShipDynamicBehaviourModel)m_Parent).SetInertion(0);
		m_Parent.UnLockForced();
		m_Parent.CreatePlacementModel();
		
		m_Parent.UnLockBySession("SailInLock");
		
		RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.Refresh(); });
		
		RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.Refresh(); });
	}

	/// <summary>
	/// Jumps straight home before finishing.
	/// </summary>
	public override void InstantFinalization()
	{
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		GetTransform().position = parentBehaviourModel.GetInitialPosition();
		if (!m_SailedIn)
		{
			RunChilds<ShipMoving>(delegate(ShipMoving m) { m.Sailing(false); });
			m_SailedIn = true;
		}
		Finalization();
	}

	public override void Destruct()
	{
		base.Destruct();
		SetProcessing(false);
		FrameManager.Instance.Unregister("ship_in_" + GetHashCode());
	}
}
