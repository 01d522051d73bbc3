/*
 * Colours a sprout's body and lighting meshes through one material instance per group, shared by
 * all renderers in that group. Each instance is made lazily from the group's first renderer and
 * destroyed with this component.
 */
using UnityEngine;

public class MagicAnimalSproutRoot : AdvancedMonoBehaviour
{
	[SerializeField]
	protected MeshRenderer[] m_NormalRenderer;

	[SerializeField]
	protected MeshRenderer[] m_LightingRenderer;

	protected Material m_NormalMaterial;
	protected Material m_LightMaterial;

	public void SetColors(Color body, Color light)
	{
		// Alpha is forced opaque whatever the input colours hold.
		body.a = light.a = 1f;

		if (m_NormalMaterial == null && m_NormalRenderer.Length != 0)
		{
			// Renderer.material gives a per-renderer copy, so later colour changes don't touch the
			// shared asset.
			m_NormalMaterial = m_NormalRenderer[0].material;
		}

		if (m_LightMaterial == null && m_LightingRenderer.Length != 0)
		{
			m_LightMaterial = m_LightingRenderer[0].material;
		}

		if (m_NormalMaterial != null)
		{
			m_NormalMaterial.color = body;
		}

		if (m_LightMaterial != null)
		{
			m_LightMaterial.color = light;
		}

		// Sharing the one instance keeps every mesh in the group the same colour without more
		// copies.
		foreach (MeshRenderer r in m_NormalRenderer)
		{
			r.sharedMaterial = m_NormalMaterial;
		}

		foreach (MeshRenderer r in m_LightingRenderer)
		{
			r.sharedMaterial = m_LightMaterial;
		}
	}

	protected void OnDestroy()
	{
		// Material copies made through Renderer.material aren't freed with the object, so they are
		// destroyed here.
		if (m_NormalMaterial != null)
		{
			Destroy(m_NormalMaterial);
		}

		m_NormalMaterial = null;

		if (m_LightMaterial != null)
		{
			Destroy(m_LightMaterial);
		}

		m_LightMaterial = null;
	}
}
