/*
 * Calls one dragon to a snapper holder and snaps it there on arrival. Graphics and physics bodies
 * are hidden in Awake and shown after PostLoad. A call also plays the bell sound and animation.
 * Only dragons not already in "DirectHouses" that share a parent object with whatever is snapped
 * qualify.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorDragonSnapperHolderCall : DirectCall
{
	[SerializeField] protected SnapperHolder m_SnapperHolder = default;
	[SerializeField] protected Transform m_Graphics = default;
	[SerializeField] protected Animation m_Animation = default;
	[SerializeField] protected SoundType m_SoundType = default;

	protected override void Awake ()
	{
		base.Awake();
		Enable(false);
	}
	
	protected override void Remove (List<BehaviourModelBase> f)
	{
		RemoveNonDragons(f);
		// Drops dragons already heading to a house under this placement model.
		RemoveCalledBy(f, "DirectHouses");
		RemoveThisCall(f);
	}

	protected override void RemoveThisCall (List<BehaviourModelBase> f)
	{
		// With the holder empty the list stays as it is; otherwise only dragons whose parent
		// object matches the snapped snapper's remain.
		Snapper snapper = m_SnapperHolder.GetAnySnappedSnapper();

		if (snapper == null)
		{
			return;
		}

		ObjectBase parent = snapper.GetParentObject();
		
		for (int i = f.Count - 1; i >= 0; --i)
		{
			if (parent != f[i].GetParentObject())
				f.RemoveAt(i);
		}
	}

	public void Enable (bool e)
	{
		m_Graphics.gameObject.SetActive(e);

		// Keys the enable change with this object's hash code, so it is tied to this call.
		this.RunChilds<PhysicsBody>(b => b.EnableBy(e, GetHashCode().ToString()));
	}

	protected override string GetPlacementModelName ()
	{
		return "DirectHouses";
	}

	public override void ResolveCall (BehaviourModelBase model)
	{
		// With a free spot, the placement model is cleared before snapping; with none, the dragon
		// goes to "PostDrag".
		if (m_SnapperHolder.GetFreeSpotIndex() >= 0)
		{
			model.CreatePlacementModel(string.Empty, string.Empty);
			m_SnapperHolder.Snap(model.GetComponent<Snapper>());
		}
		else
		{
			Debug.Log("post drag for house conflict");
			model.CreatePlacementModel("PostDrag", string.Empty);
		}
	}

	public override void FlyerStart (CallBaseParameters prm)
	{
		prm.ResolveDistance = 0.3f * Vector2.one;
		// The goal is always snap transform 0, reached within 0.3 on each axis.
		prm.Position = prm.Center = m_SnapperHolder.GetSnapTransform(0).position;
	}

	public override void PostLoad ()
	{
		base.PostLoad();
		Enable(true);
	}

	public override void Call ()
	{
		// The sound and bell play even when no dragon qualifies.
		base.Call();
		SoundManager.Instance.CreateAudio(m_SoundType, 0f, false, transform);
		
		// The bell is started only when it is not already ringing, so repeated presses don't
		// restart it.
		if (!m_Animation.IsPlaying("DShop_BellRing"))
			m_Animation.Play("DShop_BellRing");
	}
}
