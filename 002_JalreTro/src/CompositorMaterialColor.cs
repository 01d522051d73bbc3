/*
 * Selector swatch that tints its renderer's material; the base returns type 0 for every swatch.
 */
using UnityEngine;

public class CompositorMaterialColor : AdvancedMonoBehaviour
{
	[SerializeField]
	protected Renderer m_Renderer;

	public virtual int GetGetObjectType()
	{
		return 0;
	}

	public virtual void SetColor(Color c)
	{
		if ((Object)m_Renderer != (Object)null)
		{
			// Reading material gives this renderer its own material copy, so only this swatch is
			// tinted.
			m_Renderer.material.color = c;
		}
	}
}
