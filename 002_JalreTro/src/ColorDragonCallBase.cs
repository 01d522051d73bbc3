/*
 * Defines call points that summon dragons and the data a flying dragon carries toward one. A press
 * runs Call; subclasses choose and filter dragons. FlyerStart fills CallBaseParameters with the
 * target and FlyerFixedUpdate may move it each fixed step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Center is the point a flyer moves around, Position its current goal, Normal the direction used
/// to place that goal, and Hash a per-flyer offset for timing.
/// </summary>
public class CallBaseParameters
{
	public BehaviourModelBase Model;
	public Vector2 Normal;
	public Vector3 Center;
	public Vector3 Position;
	public Vector2 ResolveDistance;
	public int Hash;
}

public class ColorDragonCallBase : InteractableObject
{
	virtual public void Call ()
	{

	}

	virtual public void Call (BehaviourModelBase model)
	{
		
	}
	
	public override void ActionDown (Vector3 mousePosition, int index)
	{
		Call();
	}

	virtual public void ResolveCall (BehaviourModelBase model)
	{

	}

	virtual public void FlyerStart (CallBaseParameters prm)
	{
		// By default the call point's own position serves as both center and goal.
		prm.Center = prm.Position = transform.position;
	}

	virtual public void FlyerFixedUpdate (CallBaseParameters prm)
	{
		
	}

	protected void RemoveNonDragons (List<BehaviourModelBase> f)
	{
		// Walks backward so RemoveAt never shifts an element that has not been checked yet.
		for (int i = f.Count - 1; i >= 0; --i)
		{
			if (!(f[i] is ColorDragonBehaviourModel))
				f.RemoveAt(i);
		}
	}
	
	protected void RemoveCalledBy (List<BehaviourModelBase> f, string modeType)
	{
		for (int i = f.Count - 1; i >= 0; --i)
		{
			// string.Equals is null-safe here: a null mode type matches a null modeType.
			if (string.Equals(f[i].GetCurModelType(), modeType))
				f.RemoveAt(i);
		}
	}
	
	virtual protected void RemoveThisCall (List<BehaviourModelBase> f)
	{

	}

	protected void SnapRelease (BehaviourModelBase model)
	{
		// The model must carry a Snapper; it is freed only if a holder currently has it.
		Snapper snapper = model.GetComponent<Snapper>();
		var holder = snapper.GetSnapperHolder();
		
		if (holder != null)
		{
			holder.ForcedRelease(snapper);
		}
	}

	virtual protected void Remove (List<BehaviourModelBase> f)
	{
		
	}
}
