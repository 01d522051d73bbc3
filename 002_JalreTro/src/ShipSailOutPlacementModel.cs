using UnityEngine;

/// <summary>
/// Carries the ship away from its initial X until it is m_OutDistance away, accelerating toward
/// 0.05 per frame-equivalent in the facing direction. A 1.7-second timer notifies the GamePlayState
/// once through OnShip. Sails go up after 0.03 units of movement. On arrival it calls SelectIsland,
/// clears inertion, unlocks, restores the default placement model and refreshes moving colliders.
/// </summary>
public class ShipSailOutPlacementModel : StandardStaticPlacementModelBase
{
	protected bool m_TimeCheck = true;
	/// <summary>
	/// Seconds before OnShip is called; m_TimeCheck makes that happen once.
	/// </summary>
	protected float m_Time = 1.7f;

	protected bool m_SailingStatus;
	
	protected float m_Velocity;
	protected Vector3 m_Position;
	public override void Construct()
	{
		base.Construct();
		
		RunChilds<ShipHook>(delegate(ShipHook h) { h.SetHookOnPlatform(false, false); });
		m_Position = GetTransform().position;
		
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		m_Velocity = parentBehaviourModel.GetInertion();
		// Starts from the drag's last pointer delta, clamped to ±0.05.
		m_Velocity = Mathf.Clamp(m_Velocity, -0.05f, 0.05f);
		
		m_Parent.LockBySession("SailInLock");

		SetProcessing(true);
		FrameManager.Instance.Register("ship_out_" + GetHashCode());
	}

	public override void Update()
	{
		if (m_TimeCheck)
		{
			m_Time -= Time.deltaTime;

			if (m_Time <= 0)
			{
				m_TimeCheck = false;
				
				GameStateBase g = StateManager.Instance.GetState();
				if (g is GamePlayState state)
				{
					state.OnShip();
				}
			}
		}

		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		float delta = Mathf.Abs(m_Position.x - parentBehaviourModel.GetInitialPosition().x);
		if (!m_SailingStatus && delta > 0.03f)
		{
			RunChilds<ShipMoving>(delegate(ShipMoving m) { m.Sailing(true); });
			m_SailingStatus = true;
		}

		if (delta < parentBehaviourModel.GetOutDistance())
		{
			// Velocity is per 60 fps frame, scaled by deltaTime. For example, 0.05 at any frame
			// rate gives 3 units per second.
			float currentDelta = 60 * m_Velocity * Time.deltaTime;
			
			// From zero it reaches full speed (0.05) after one second.
			m_Velocity = Mathf.MoveTowards(m_Velocity, parentBehaviourModel.IsRightDirection() ? 0.05f : -0.05f, 0.05f * Time.deltaTime);

			parentBehaviourModel.SetInertion(currentDelta);
			
			m_Position.x += currentDelta;

			GetTransform().position = m_Position;

			RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.Refresh(); });
		}
		else
		{
			RunChilds<ShipMoving>(delegate(ShipMoving m) { m.SelectIsland(); });
			
			Finalization();
		}
	}
	
	protected void Finalization()
	{
		((ShipDynamicBehaviourModel)m_Parent).SetInertion(0);
		m_Parent.UnLockForced();
		m_Parent.CreatePlacementModel();

		m_Parent.UnLockBySession("SailInLock");

		RunChilds<MovingColliderRefresh>(delegate(MovingColliderRefresh m) { m.Refresh(); });
	}

	public override void InstantFinalization()
	{
		ShipDynamicBehaviourModel parentBehaviourModel = (ShipDynamicBehaviourModel)m_Parent;
		// Puts the ship at the full out distance on its facing side, then finishes and calls
		// OnShip directly, whether or not the timer has already fired.
		GetTransform().position = parentBehaviourModel.GetInitialPosition() + new Vector3(parentBehaviourModel.IsRightDirection() ? parentBehaviourModel.GetOutDistance() : -parentBehaviourModel.GetOutDistance(), 0, 0);
		Finalization();
		
		GameStateBase g = StateManager.Instance.GetState();
		if (g is GamePlayState state)
		{
			state.OnShip();
		}
	}

	public override void Destruct()
	{
		base.Destruct();
		SetProcessing(false);
		FrameManager.Instance.Unregister("ship_out_" + GetHashCode());
	}
}
