/*
 * Calls every auto-flying, standing and snapped dragon to circle a center point. Each one is
 * released from any holder, unlocked and put into "AutoFly" with this call as parameter.
 * FlyerStart places its goal around m_FlyCenterTransform, and FlyerFixedUpdate keeps shifting it.
 * The first three dragons by index get a different ring than the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorDragonCallCenterRadius : ColorDragonCallBase
{
	[SerializeField] protected float m_CenterRadius = 5;
	[SerializeField] protected float m_ElipsoidYMul = 0.7f;
	[SerializeField] protected Transform m_FlyCenterTransform = default;

	virtual public void Signal ()
	{
		// Calls after one second; the coroutine is dropped if this GameObject is deactivated
		// first.
		StartCoroutine(CallMethod(1f));
	}

	protected IEnumerator CallMethod (float time)
	{
		yield return new WaitForSeconds(time);
		Call();
	}
	
	public override void Call ()
	{
		// Each list is copied before the loop, so changes the lists undergo during Call don't
		// disturb iteration.
		var l1 = ColorDragonLogic.Instance.GetAutoFlyDragons().ToArray();
		
		foreach (var dragon in l1)
		{
			Call(dragon);
		}

		var l2 = ColorDragonLogic.Instance.GetStanding().ToArray();
		
		foreach (var dragon in l2)
		{
			Call(dragon);
		}

		var l3 = ColorDragonLogic.Instance.GetSnapped().ToArray();
		
		foreach (var dragon in l3)
		{
			Call(dragon);
		}
	}

	public override void Call (BehaviourModelBase model)
	{
		SnapRelease(model);
		model.UnLockForced();
		model.CreatePlacementModel("AutoFly", string.Empty, new LeviathanInertionCallParameters(this));
	}

	public override void FlyerStart (CallBaseParameters prm)
	{
		prm.Center = m_FlyCenterTransform.position;
		prm.Normal = FlyerCalcNormal(prm);
		prm.Position = FlyerCalcPosition(prm);
	}

	public override void FlyerFixedUpdate (CallBaseParameters prm)
	{
		// Hash shifts the frame count per dragon, so dragons retarget on different frames: hash 37
		// at fixed frame 63 gives step 100.
		int step = prm.Hash + AdvancedTime.Instance.GetFixedFrame();

		// Every 100 steps the direction turns by up to 20 degrees either way.
		if (step % 100 == 0)
		{
			prm.Normal = Geometry.Rotate(prm.Normal, Random.Range(-20f, 20f));
			prm.Position = FlyerCalcPosition(prm);
		}

		// Every 500 steps a new random direction is picked. This never falls on a 100-step frame,
		// since step + 1 divisible by 500 leaves step ending in 99.
		if ((step + 1) % 500 == 0)
		{
			prm.Normal = FlyerCalcNormal(prm);
			prm.Position = FlyerCalcPosition(prm);
		}
	}

	protected Vector2 FlyerCalcNormal (CallBaseParameters prm)
	{
		bool prior = IsPrior(prm);
		// Priority dragons get a unit direction, the rest one of length 2, both at a random angle.
		return Geometry.Rotate(new Vector2(prior ? 1 : 2, 0), Random.Range(0f, 360f));
	}

	protected Vector3 FlyerCalcPosition (CallBaseParameters prm)
	{
		float yMul = IsPrior(prm) ? m_ElipsoidYMul : m_ElipsoidYMul * 0.5f;
		// With radius 5 and factor 0.7, the scale is (5, 3.5, 1) for priority dragons and (5,
		// 1.75, 1) for the rest, applied to their direction through MulVector.
		return prm.Center + GameObjectHelper.MulVector(prm.Normal, new Vector3(m_CenterRadius, m_CenterRadius * yMul, 1f));
	}

	protected bool IsPrior (CallBaseParameters prm)
	{
		int index = ColorDragonLogic.Instance.GetDragonIndex(prm.Model);

		// A dragon with no index is mapped to int.MaxValue, so it is never a priority dragon.
		if (index < 0)
			index = int.MaxValue;

		return index < 3;
	}
}
