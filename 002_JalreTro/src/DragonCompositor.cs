/*
 * Compositor for the dragon dome. It starts its own composition instead of the given root, sets
 * the initial view type, and refreshes the star rating from the count of distinct real
 * non-additional parts on every snap, release or rebuild.
 */
using UnityEngine;

public class DragonCompositor : ColorCompositor
{
	[SerializeField]
	protected Transform m_CompositionDestination;

	[SerializeField]
	protected ColorComposition m_DragonComposition;

	[SerializeField]
	protected DragonViewType m_InitialType;

	[SerializeField]
	protected ColorDragonCompositorStars m_Stars;

	[SerializeField]
	protected ParticleSystem[] m_InsideParticles;

	protected override void Init()
	{
		SetGuiElementsName("DragonCompositor");
		base.Init();
	}

	public override bool StartCompositor(CompositorCompositionRoot root, Transform cameraPoint)
	{
		// The root argument is ignored; m_DragonComposition is always the one started.
		if (!base.StartCompositor(m_DragonComposition, cameraPoint))
		{
			return false;
		}
		m_Composition.StartCompositor(this, m_CompositionDestination);
		// Resetting to -1 makes SetActiveType apply even when the initial type equals the last
		// active one.
		m_ActiveType = -1;
		SetActiveType((int)m_InitialType);
		RefreshColor();
		RefreshRanking(false);
		return true;
	}

	/// <summary>
	/// Runs only when a composition exists. It colors the selector's material targets through the
	/// dragon's Colorify, then calls the base refresh.
	/// </summary>
	protected override void RefreshColorsInCompositorSelector()
	{
		if (m_Composition != null)
		{
			Transform[] materialColorTransforms = m_MaterialColorTransforms;
			foreach (Transform transform in materialColorTransforms)
			{
				StaticRunChilds(transform, delegate(CompositorMaterialColor c)
				{
					((DragonComposition)m_Composition).Colorify(((Component)c).gameObject);
				});
			}
			base.RefreshColorsInCompositorSelector();
		}
	}

	public override void EjectObject(GameObject obj)
	{
		base.EjectObject(obj);
		PrepareParts(obj);
	}

	/// <summary>
	/// Removes click capsule bodies of DynamicInteraction type from the object and its children.
	/// DestroyImmediate removes them within the same frame.
	/// </summary>
	public void PrepareParts(GameObject go)
	{
		StaticRunChilds(go.transform, delegate(PhysicsBody c)
		{
			if (c is CompositorClickPhysicsCapsule && c.GetBodyType() == PhysicsBodyType.DynamicInteraction)
			{
				Object.DestroyImmediate(c);
			}
		});
	}

	public override void PostLoad()
	{
		base.PostLoad();
		PrepareParts(((Component)m_CompositionDestination).gameObject);
	}

	public void PostCreateParts()
	{
		SetRadiusFor(((Component)m_Composition).transform);
		PrepareParts(((Component)m_CompositionDestination).gameObject);
		RefreshRanking(false);
	}

	/// <summary>
	/// Stars equal the distinct real non-additional part count, 0 to 6. manual is true when the
	/// refresh comes from a snap or release.
	/// </summary>
	public void RefreshRanking(bool manual)
	{
		m_Stars.SetCount(((DragonComposition)m_Composition).GetNotTemplatePartsCount(false), manual);
	}

	public override void OnSnap()
	{
		RefreshRanking(true);
	}

	public override void OnSnapRelease()
	{
		RefreshRanking(true);
	}

	public override void StopCompositor()
	{
		base.StopCompositor();
		// Emission of the inside particles is turned back on when the compositor stops.
		for (int i = 0; i < m_InsideParticles.Length; i++)
		{
			m_InsideParticles[i].EnableEmission(true);
		}
	}
}
