/*
 * Sends a single dragon to this call. Auto-flying dragons are tried first, then standing ones, and
 * snapped ones only if neither yields a candidate after subclass filtering. The chosen dragon is
 * released, unlocked and given the placement model named by GetPlacementModelName, with this call
 * as parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectCall : ColorDragonCallBase
{
	public override void Call ()
	{
		if (!Direct(ColorDragonLogic.Instance.GetAutoFlyDragons()) && !Direct(ColorDragonLogic.Instance.GetStanding()))
		{
			Direct(ColorDragonLogic.Instance.GetSnapped());
		}
	}

	protected bool Direct (List<BehaviourModelBase> initialList)
	{
		List<BehaviourModelBase> f = new List<BehaviourModelBase>();
		// Filtering works on a copy, so Remove never changes the list owned by ColorDragonLogic.
		f.AddRange(initialList.ToArray());
		Remove(f);
		
		if (f.Count > 0)
		{
			// A random candidate: Random.Range returns 0 to 99999, and its remainder picks the
			// index.
			var model = f[Random.Range(0, 100000)%f.Count];
			Call(model);
			return true;
		}

		return false;
	}

	public override void Call (BehaviourModelBase model)
	{
		SnapRelease(model);
		model.UnLockForced();
		model.CreatePlacementModel(GetPlacementModelName(), string.Empty, new LeviathanInertionCallParameters(this));
	}

	virtual protected string GetPlacementModelName ()
	{
		return string.Empty;
	}
}
