/*
 * Keeps a pile of clothes on sorted snap spots: any Clothes may snap, and each snap or release
 * reshuffles items so the m_RootTransforms spots fill first and empty lower spots pull down nearby
 * items from above. Init fixes the stacking order once, and Redistribute moves items by
 * re-snapping their Snapper to another spot of this holder.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class HeapSnapperHolder : SnapperHolderAnySnapper
{
	[SerializeField]
	protected List<Transform> m_RootTransforms;

	public override Transform GetSnapTransform(int index)
	{
		// The requested index is ignored; the first free spot from GetFreeSpotIndex is used, or
		// null when none is free.
		index = GetFreeSpotIndex(null);
		if (index < 0)
			return null;

		return m_SnapTransforms[index];
	}

	public override bool CanSnap(Snapper snapper)
	{
		if (snapper.GetComponent<Clothes>() != null)
			return true;

		return base.CanSnap(snapper);
	}

	protected override void Init()
	{
		base.Init();
		// Ascending world y, so index 0 is the lowest spot; Redistribute relies on this order.
		m_SnapTransforms.Sort((a, b) => a.position.y.CompareTo(b.position.y));

		for (int i = 0; i < m_SnapTransforms.Count; ++i)
		{
			m_SnapTransforms[i].localEulerAngles = new Vector3(0.0f, 0.0f, Random.Range(-25.0f, 25.0f));
			m_SnapTransforms[i].localScale = new Vector3(1.0f, 1.0f, 0.01f);
			// Lower spots get more negative z: with 3 spots, 0 gets -0.08, 1 gets -0.04, 2 gets 0.
			GameObjectHelper.SetLocalPositionZet(m_SnapTransforms[i], -0.04f * (m_SnapTransforms.Count - i - 1));
		}
	}

	public override void Snap(Snapper snapper)
	{
		base.Snap(snapper);
		Redistribute();
		SoundManager.Instance.CreateAudio(CastleSounds.Snap,
			0.4f, false,
			this.transform, true);
	}

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		snapper.Run<Clothes>(c => c.EnablePackedObject(true));
	}

	protected void Redistribute()
	{
		// First pass pairs empty root spots with occupied non-root spots by nearest 2D distance,
		// iterating over the smaller group so each item or spot is used at most once.
		var standsNotCartested = new List<Transform>();
		foreach (Transform tt in m_RootTransforms)
		{
			if (GameObjectHelper.GetChildTransforms(tt).Length == 0)
			{
				standsNotCartested.Add(tt);
			}
		}

		var cartNotStand = new List<Transform>();
		foreach (Transform c in m_SnapTransforms)
		{
			if (!m_RootTransforms.Contains(c) && GameObjectHelper.GetChildTransforms(c).Length != 0)
			{
				cartNotStand.Add(c);
			}
		}

		if (standsNotCartested.Count > 0 && cartNotStand.Count > 0)
		{
			if (standsNotCartested.Count >= cartNotStand.Count)
			{
				foreach (Transform c in cartNotStand)
				{
					float minDistance = float.MaxValue;
					Transform selectedStand = null;

					foreach (Transform s in standsNotCartested)
					{
						// The Vector2 conversion drops z, so the depth offsets from Init don't
						// affect the choice.
						var d = Vector2.Distance(s.position, c.position);
						if (d < minDistance)
						{
							minDistance = d;
							selectedStand = s;
						}
					}

					if (selectedStand != null)
					{
						standsNotCartested.Remove(selectedStand);

						Snapper snapper = GameObjectHelper.GetChildTransforms(c)[0].GetComponent<Snapper>();
						// The item's behaviour models are unlocked before it is re-snapped to the
						// chosen root.
						snapper.Run<BehaviourModelBase>(b => b.UnLockForced());
						snapper.OnSnapped(this, selectedStand, false);
					}
				}
			}
			else
			{
				foreach (Transform s in standsNotCartested)
				{
					float minDistance = float.MaxValue;
					Transform selectedCart = null;

					foreach (Transform c in cartNotStand)
					{
						var d = Vector2.Distance(s.position, c.position);
						if (d < minDistance)
						{
							minDistance = d;
							selectedCart = c;
						}
					}

					if (selectedCart != null)
					{
						cartNotStand.Remove(selectedCart);

						Snapper snapper = GameObjectHelper.GetChildTransforms(selectedCart)[0].GetComponent<Snapper>();
						snapper.Run<BehaviourModelBase>(b => b.UnLockForced());
						snapper.OnSnapped(this, s, false);
					}
				}
			}
		}

		var stands = new List<Transform>();
		foreach (Transform t in m_SnapTransforms)
		{
			if (!m_RootTransforms.Contains(t))
			{
				stands.Add(t);
			}
		}

		// Second pass walks non-root spots from lowest up; an empty spot takes the item of the
		// nearest occupied spot later in the list, so at least as high, within 1 unit.
		for(int i = 0; i < stands.Count; ++i)
		{
			if (GameObjectHelper.GetChildTransforms(stands[i]).Length == 0)
			{
				float minDistance = float.MaxValue;
				Transform selected = null;
				for (int j = i + 1; j < stands.Count; ++j)
				{
					if (GameObjectHelper.GetChildTransforms(stands[j]).Length != 0)
					{
						var candDist = Vector2.Distance(stands[i].position, stands[j].position);
						if (candDist < minDistance && candDist < 1.0f)
						{
							minDistance = candDist;
							selected = stands[j];
						}
					}
				}

				if (selected != null)
				{
					Snapper snapper = GameObjectHelper.GetChildTransforms(selected)[0].GetComponent<Snapper>();
					snapper.Run<BehaviourModelBase>(b => b.UnLockForced());
					snapper.OnSnapped(this, stands[i], false);
				}
			}
		}
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		Redistribute();
	}
}
