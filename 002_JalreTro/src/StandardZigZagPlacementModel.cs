/*
 * Makes an object wander by adding a RandomZigZagEntity and copying the tuning values from
 * ZigZagPlacementParams into it. Without parameters, it creates a fresh capsule of radius 0.4 at
 * the object, clamped vertically into the current floor rectangle, to serve as the area. Destruct
 * removes both the entity and the game object of its area.
 */
using UnityEngine;
using System;

public class ZigZagPlacementParams : PlacementModelBaseParams
{
	//Animation Paramters.
	public float m_Speed;
	public float m_InertionV;
	public float m_InertionNormalization;
	public int m_IterationsChangeTime;

	/// <summary>
	/// These initial values remain only when the long constructor gets checkDistance true. The
	/// default constructor sets both to 0.
	/// </summary>
	public float m_SpeedDistance=0.3f;
	public float m_SpeedDistanceLimitation=2.1f;


	public PhysicsCapsule m_Area;
	public float m_Pow;

	public ZigZagPlacementParams()
	{
		m_Speed = 0.004f;
		m_InertionV = 0.15f;
		m_InertionNormalization = 0.03f;
		m_IterationsChangeTime = 50;
		m_Pow = 1f;

		
		m_SpeedDistance = 0;
		m_SpeedDistanceLimitation = 0;
	}


	public ZigZagPlacementParams(int iterations, float speed,float inertionV, float inertionN, int iterationsTime, PhysicsCapsule area, float pow,bool checkDistance)
	{
		m_Speed = speed;
		m_InertionV = inertionV;
		m_InertionNormalization = inertionN;
		m_IterationsChangeTime = iterationsTime;
		m_Area = area;
		m_Pow = pow;

		if(!checkDistance)
		{
			m_SpeedDistance = 0;
			m_SpeedDistanceLimitation = 0;
		}
	}
}

public class StandardZigZagPlacementModel : StandardStaticPlacementModelBase
{
	public override void Construct()
	{
		base.Construct();

		var zigZagEntity = m_Parent.gameObject.AddComponent<RandomZigZagEntity>();
		//Special handling for old not updated levels.
		var p = (ZigZagPlacementParams)m_Parameters;
		if(p == null)
		{
			p = new ZigZagPlacementParams();

			GameObject newParent = new GameObject();
			var bodyT = newParent.AddComponent<PhysicsCapsule>();
			newParent.transform.position = GetTransform().position;//To Init.

			//Border trim
			var size = CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloorRect();
			Vector3 bodyP = GetTransform().position;
			// Clamps y into the floor rectangle. For example, with rect y -3 and height 6, y 5
			// becomes 3.
			bodyP.y = Mathf.Clamp(bodyP.y, size.y, size.y + size.height);
			GetTransform().position = bodyP;
			newParent.transform.position = bodyP;


			bodyT.SetRadius(0.4f);
			p.m_Area = bodyT;
		}
		zigZagEntity.m_Speed = p.m_Speed;
		zigZagEntity.m_InertionV = p.m_InertionV;
		zigZagEntity.m_InertionNormalization = p.m_InertionNormalization;
		zigZagEntity.m_IterationsChangeTime = p.m_IterationsChangeTime;
		zigZagEntity.SetBody(p.m_Area);
		zigZagEntity.m_Pow = p.m_Pow;

		zigZagEntity.m_SpeedDistance = p.m_SpeedDistance;
		zigZagEntity.m_SpeedDistanceLimitation = p.m_SpeedDistanceLimitation;
	}

	public override void Destruct()
	{
		base.Destruct();
		// An exception from a missing entity or body is swallowed, so Destruct always returns
		// normally.
		try
		{
			var z = m_Parent.gameObject.GetComponent<RandomZigZagEntity>();
			GameObject.Destroy(z.GetBody().gameObject);
			GameObject.Destroy(z);
		}
		catch(Exception)
		{
		}
	}
}
