/*
 * Stores one colour index per part type for a composition and saves them as parallel type and
 * index arrays. Setting a colour, starting or stopping a compositor, and loading all reapply
 * colours. Each reapply goes through Colorify on this object and on every registered dragged
 * object. Colorify does nothing here and is for subclasses. A type with no entry gets its initial
 * colour the first time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ColorCompositionMicroSaaveData : StateMicroSaveData
{
	/// <summary>
	/// Parallel arrays: Type[i] pairs with Index[i].
	/// </summary>
	public int[] Type;

	public int[] Index;
}

public class ColorComposition : CompositorCompositionRoot
{
	protected ColorCompositor m_Compositor;

	protected Dictionary<int, int> m_Colors = new Dictionary<int, int>();

	public override void StartCompositor(Compositor c, Transform parent)
	{
		base.StartCompositor(c, parent);
		m_Compositor = (ColorCompositor)(object)c;
		RefreshColors();
	}

	public override void StopCompositor()
	{
		base.StopCompositor();
		m_Compositor = null;
		RefreshColors();
	}

	public int GetColorIndex(int type)
	{
		if (!m_Colors.ContainsKey(type))
		{
			// Reading an unknown type also stores its initial colour, so that type is saved from
			// then on.
			m_Colors[type] = GetInitialColor(type);
		}
		return m_Colors[type];
	}

	public void SetColorIndex(int type, int index)
	{
		m_Colors[type] = index;
		RefreshColors();
	}

	public override StateMicroSaveData GetState()
	{
		return new ColorCompositionMicroSaaveData
		{
			Type = m_Colors.Keys.ToArray(),
			Index = m_Colors.Values.ToArray()
		};
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		ColorCompositionMicroSaaveData colorCompositionMicroSaaveData = (ColorCompositionMicroSaaveData)(object)data;
		// Replaces all stored colours without repainting; repainting happens in PostLoad.
		m_Colors.Clear();
		for (int i = 0; i < colorCompositionMicroSaaveData.Type.Length; i++)
		{
			m_Colors[colorCompositionMicroSaaveData.Type[i]] = colorCompositionMicroSaaveData.Index[i];
		}
	}

	protected virtual void RefreshColors()
	{
		Colorify(((Component)this).gameObject);
		if ((Object)RegisterManager.Instance != (Object)null)
		{
			DragObjectsRegistrator component = ((Component)RegisterManager.Instance).GetComponent<DragObjectsRegistrator>();
			if ((Object)component != (Object)null)
			{
				foreach (StandardDraggingPlacementModel value in component.GetObjects().Values)
				{
					// Registered drag objects whose parent is gone are skipped.
					if ((Object)((PlacementModelBase)value).GetParent() != (Object)null)
					{
						Colorify(((Component)((PlacementModelBase)value).GetParent()).gameObject);
					}
				}
			}
		}
	}

	public virtual void Colorify(GameObject obj)
	{
	}

	public override void PostLoad()
	{
		base.PostLoad();
		RefreshColors();
	}

	protected virtual int GetInitialColor(int type)
	{
		// The base gives colour 0 to every type.
		return 0;
	}

	/// <summary>
	/// Resets only the types already stored, each to its initial colour, then repaints.
	/// </summary>
	protected void RandomizeColors()
	{
		int[] array = m_Colors.Keys.ToArray();
		foreach (int key in array)
		{
			m_Colors[key] = GetInitialColor(key);
		}
		RefreshColors();
	}
}
