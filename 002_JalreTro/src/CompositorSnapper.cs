/*
 * Snap side of a part. It keeps a list of holders on other objects whose circles it overlaps.
 * While pressed, it asks the composition for the nearest of those holders and points one guide
 * line at it. The line is built from a prefab when first needed and removed when no holder
 * qualifies, on reset, or when the lookup throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CompositorSnapper : Snapper
{
	[SerializeField]
	protected GameObject m_LinePrefab;

	/// <summary>
	/// Gets one entry per enter event, and each exit removes one matching entry.
	/// </summary>
	protected List<CompositorSnapperHolder> m_Holders = new List<CompositorSnapperHolder>();

	protected Transform m_LineTransform;

	protected override void Init()
	{
		base.Init();
		// Markers stay hidden until a drag makes them available.
		SetAvailable(a: false);
	}

	public override void PlayEffects(SnapperHolder snapperHolder)
	{
		base.PlayEffects(snapperHolder);
		// Click polygons under this snapper are converted once it has snapped.
		this.RunChilds(delegate(CompositorClickPhysicsPolygon c)
		{
			c.ConvertPolygon();
		});
	}

	public override bool CanBeSnapped(SnapperHolder sh)
	{
		return sh is CompositorSnapperHolder;
	}

	public void SetAvailable(bool a)
	{
		this.RunChildsObjectScope(delegate(CompositorSnapperConnectionMarker s)
		{
			s.SetAvailable(a);
		});
	}

	public override void ColliderEnters(PhysicsBody p)
	{
		// Only holder circles start tracking; snapper circles and other bodies are ignored.
		if (!(p is CompositorSnapperHolderPhysicsCircle))
		{
			return;
		}
		CompositorSnapperHolder component = p.GetRoot().GetComponent<CompositorSnapperHolder>();
		if (!((Object)component != (Object)null))
		{
			return;
		}
		ObjectBase objectBase = InteractableObject.StaticGetParentObject(p.GetRoot().transform);
		// Holders on the part's own object never count as targets.
		if ((Object)GetParentObject() != (Object)objectBase)
		{
			m_Holders.Add(component);
			RefreshLine();
		}
	}

	public override void ColliderExits(PhysicsBody p)
	{
		CompositorSnapperHolder component = p.GetRoot().GetComponent<CompositorSnapperHolder>();
		if ((Object)component != (Object)null)
		{
			ObjectBase objectBase = InteractableObject.StaticGetParentObject(p.GetRoot().transform);
			if ((Object)GetParentObject() != (Object)objectBase)
			{
				m_Holders.Remove(component);
				RefreshLine();
			}
		}
	}

	protected void RefreshLine()
	{
		try
		{
			CompositorCompositionRoot composition = ((Component)GetParentObject()).GetComponent<CompositorObjectBehaviourModel>().GetCompositor().GetComposition();
			CompositorSnapperHolder compositorSnapperHolder = null;
			// When the part is not pressed, no holder is chosen, so the line is removed.
			if (m_Pressed)
			{
				compositorSnapperHolder = composition.GetNearestSnapperHolder(this, m_Holders);
			}
			if ((Object)compositorSnapperHolder == (Object)null)
			{
				DestroyLine();
				return;
			}
			if ((Object)m_LineTransform == (Object)null)
			{
				GameObject gameObject = Object.Instantiate(m_LinePrefab);
				m_LineTransform = gameObject.transform;
			}
			((Component)m_LineTransform).GetComponent<CompositorConnectionLine>().Set(this, compositorSnapperHolder);
		}
		catch (Exception)
		{
			DestroyLine();
		}
	}

	protected void DestroyLine()
	{
		if ((Object)m_LineTransform != (Object)null)
		{
			Object.DestroyImmediate(((Component)m_LineTransform).gameObject);
			m_LineTransform = null;
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		DestroyLine();
		m_Holders.Clear();
	}

	private void Update()
	{
		// Refreshes every frame while pressed, so the line follows whichever holder is nearest as
		// the part moves.
		if (m_Pressed && m_Holders.Count > 0)
		{
			RefreshLine();
		}
	}
}
