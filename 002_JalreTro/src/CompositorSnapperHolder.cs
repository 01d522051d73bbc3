/*
 * Attachment point that accepts only compositor snappers. A new part snapping here pushes out
 * whatever was attached here and on concurrent holders. Parts that hung off the displaced part are
 * moved to the nearest free fitting holders on the new part. Snapping shows the m_ShowOnSnap
 * objects, and release hides them; both notify the compositor. CanSnap also requires the
 * composition to pick this holder as nearest; the exchange path skips that test.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositorSnapperHolder : SnapperHolder
{
	[SerializeField]
	protected CompositorConnectionMarker m_Marker;

	[SerializeField]
	protected Transform[] m_ShowOnSnap;

	protected override void Init()
	{
		base.Init();
		SetAvailable(a: false);
		foreach (Transform transform in m_ShowOnSnap)
		{
			((Component)transform).gameObject.SetActive(false);
		}
	}

	public override int GetFreeSpotIndex(Snapper snapper = null)
	{
		// Every holder has a single spot, index 0.
		return 0;
	}

	public static void ForcedReleaseSnapper(SnapperHolder sh, Snapper newSnapper)
	{
		// Nothing happens for an empty holder; otherwise the old part is released before its
		// attached parts are moved.
		Snapper anySnappedSnapper = sh.GetAnySnappedSnapper();
		if ((Object)anySnappedSnapper != (Object)null)
		{
			sh.ForcedRelease(anySnappedSnapper);
			ExchangeParts(anySnappedSnapper, newSnapper);
		}
	}

	public static void ExchangeParts(InteractableObject prevSnapper, InteractableObject newSnapper)
	{
		List<Snapper> moveObjects = new List<Snapper>();
		ComponentRunnerDelegate<SnapperHolder>.Run func = delegate(SnapperHolder csh)
		{
			Snapper anySnappedSnapper2 = csh.GetAnySnappedSnapper();
			if ((Object)anySnappedSnapper2 != (Object)null)
			{
				csh.ReleaseForced(anySnappedSnapper2);
				moveObjects.Add(anySnappedSnapper2);
			}
		};
		// Collects every part attached anywhere under the old part's object, releasing each one as
		// it goes.
		prevSnapper.GetParentObject().RunChildsObjectScope(func);
		if (moveObjects.Count <= 0)
		{
			return;
		}
		ObjectBase parentObject = newSnapper.GetParentObject();
		List<SnapperHolder> holders = new List<SnapperHolder>();
		using List<Snapper>.Enumerator enumerator = moveObjects.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Snapper moveSnapper = enumerator.Current;
			// The candidate list is rebuilt for each moved part, so holders filled earlier in this
			// loop fail the free check.
			holders.Clear();
			parentObject.RunChildsObjectScope(delegate(SnapperHolder holder)
			{
				if ((Object)holder.GetAnySnappedSnapper() == (Object)null)
				{
					if (holder is CompositorSnapperHolder)
					{
						// Compositor holders skip the nearest-holder test, because the moved part
						// is not near the new object.
						if (((CompositorSnapperHolder)(object)holder).CanSnapNoNeighbouringCheck(moveSnapper) && moveSnapper.CanBeSnapped(holder))
						{
							holders.Add(holder);
						}
					}
					else if (holder.CanSnap(moveSnapper) && moveSnapper.CanBeSnapped(holder))
					{
						holders.Add(holder);
					}
				}
			});
			// A moved part with no free fitting holder is left released.
			if (holders.Count <= 0)
			{
				continue;
			}
			// Picks the closest candidate in 2D: at distances 1.5 and 0.8 the 0.8 holder wins, and
			// ties keep the first found.
			float num = float.MaxValue;
			SnapperHolder snapperHolder = null;
			foreach (SnapperHolder holder in holders)
			{
				float num2 = Vector2.Distance(((Component)moveSnapper).transform.position, ((Component)holder).transform.position);
				if (num2 < num)
				{
					num = num2;
					snapperHolder = holder;
				}
			}
			snapperHolder.Snap(moveSnapper);
		}
	}

	public override void Snap(Snapper snapper)
	{
		// Releasing first empties this holder and the concurrent ones before base.Snap attaches
		// the new part.
		ForcedReleaseSnapper(this, snapper);
		foreach (SnapperHolder concurentSnapperHolder in m_ConcurentSnapperHolders)
		{
			ForcedReleaseSnapper(concurentSnapperHolder, snapper);
		}
		base.Snap(snapper);
		((Component)snapper.GetParentObject()).GetComponent<CompositorObjectBehaviourModel>().GetCompositor().OnSnap();
	}

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		Transform[] showOnSnap = m_ShowOnSnap;
		foreach (Transform transform in showOnSnap)
		{
			((Component)transform).gameObject.SetActive(true);
		}
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		Transform[] showOnSnap = m_ShowOnSnap;
		foreach (Transform transform in showOnSnap)
		{
			((Component)transform).gameObject.SetActive(false);
		}
		((Component)snapper.GetParentObject()).GetComponent<CompositorObjectBehaviourModel>().GetCompositor().OnSnapRelease();
	}

	public bool CanSnapNoNeighbouringCheck(Snapper snapper)
	{
		if (!(snapper is CompositorSnapper))
		{
			return false;
		}
		if (!CanSnapOnlyObjectTest(snapper))
		{
			return false;
		}
		// Refuses a holder that sits inside the snapping part's own hierarchy, so a part cannot
		// attach to itself.
		if (((Component)GetParentObject()).transform.IsChildOf(((Component)snapper.GetParentObject()).transform))
		{
			return false;
		}
		return true;
	}

	public override bool CanSnap(Snapper snapper)
	{
		if (!CanSnapNoNeighbouringCheck(snapper))
		{
			return false;
		}
		CompositorCompositionRoot componentInParent = ((Component)this).GetComponentInParent<CompositorCompositionRoot>();
		if ((Object)componentInParent == (Object)null)
		{
			return false;
		}
		// Only the holder the composition ranks nearest for this snapper accepts it.
		if ((Object)componentInParent.GetNearestSnapperHolder(snapper) != (Object)this)
		{
			return false;
		}
		return true;
	}

	protected override bool CanSnapOnlyObjectTest(Snapper snapper)
	{
		// The snapper's object must contain a transform named m_SnapTransformName.
		return (Object)snapper.GetParentObject().FindInObjectScope(m_SnapTransformName) != (Object)null;
	}

	public void SetAvailable(bool a)
	{
		m_Marker.SetAvailable(a);
	}

	public override void ResetState()
	{
		base.ResetState();
		SetAvailable(a: false);
		Transform[] showOnSnap = m_ShowOnSnap;
		foreach (Transform transform in showOnSnap)
		{
			((Component)transform).gameObject.SetActive(false);
		}
	}

	protected override AudioElement PlayDefaultSound(Transform snapper)
	{
		// Snapping here plays no default sound.
		return null;
	}

	protected override GameObject PlayDefaultParticles(Transform snapper)
	{
		DragonObjectType component = ((Component)snapper).GetComponent<DragonObjectType>();
		if ((Object)component != (Object)null)
		{
			// Template parts snap without particles.
			if (component.IsTemplatePart())
			{
				return null;
			}
			if (component.IsTemplatePart())
			{
				return null;
			}
		}
		return base.PlayDefaultParticles(snapper);
	}
}
