/*
 * Compositor that edits the colour of the active part type. Picking a colour stores it in the
 * ColorComposition under m_ActiveType. It then pushes that type's index to the child colour roots
 * and repaints the selector swatches. Switching type or starting refreshes in the same way, and
 * ejected objects are recoloured through the composition.
 */
using UnityEngine;

public class ColorCompositor : Compositor
{
	[SerializeField]
	protected Transform[] m_MaterialColorTransforms;

	/// <summary>
	/// Stays -1 until a colour is picked.
	/// </summary>
	protected int m_ActiveColorIndex = -1;

	public override void EjectObject(GameObject obj)
	{
		if ((Object)m_Composition != (Object)null)
		{
			((ColorComposition)(object)m_Composition).Colorify(obj);
		}
	}

	public void SetColorIndex(int index)
	{
		// Without a composition the choice is ignored and m_ActiveColorIndex keeps its old value.
		if ((Object)m_Composition != (Object)null)
		{
			m_ActiveColorIndex = index;
			((ColorComposition)(object)m_Composition).SetColorIndex(m_ActiveType, m_ActiveColorIndex);
			RefreshColor();
		}
	}

	public override void SetActiveType(int type)
	{
		// Picking the type already active skips the refresh.
		if (m_ActiveType != type)
		{
			base.SetActiveType(type);
			RefreshColor();
		}
	}

	public virtual void RefreshColor()
	{
		if ((Object)m_Composition != (Object)null)
		{
			this.RunChilds(delegate(CompositorColorRootBase c)
			{
				c.SetColorIndex(((ColorComposition)(object)m_Composition).GetColorIndex(m_ActiveType));
			});
		}
		RefreshColorsInCompositorSelector();
	}

	public override bool StartCompositor(CompositorCompositionRoot root, Transform cameraPoint)
	{
		if (base.StartCompositor(root, cameraPoint))
		{
			RefreshColor();
			return true;
		}
		return false;
	}

	protected virtual void RefreshColorsInCompositorSelector()
	{
		if ((Object)m_Composition != (Object)null)
		{
			Transform[] materialColorTransforms = m_MaterialColorTransforms;
			foreach (Transform transform in materialColorTransforms)
			{
				StaticRunChilds((Component)transform, delegate(CompositorMaterialColor c)
				{
					int index = ((ColorComposition)(object)m_Composition).GetColorIndex(c.GetGetObjectType());
					// Swatches always take their colour from the HouseColor palette, at the index
					// stored for their own type.
					Color color = DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.HouseColor, index);
					c.SetColor(color);
				});
			}
		}
	}
}
