/*
 * Recolours a mesh's vertex colours from the DragonHouseManager palette for this container type.
 * Every call starts again from the shared mesh's colours. It rotates their hue when the palette
 * asks for a shift, then multiplies by the palette colour and m_ColorCorection. The result goes to
 * this object's own mesh.
 */
using UnityEngine;

public class CompositorObjectColorContainer : AdvancedMonoBehaviour
{
	[SerializeField]
	protected CompositorObjectColorContainerType m_Type;

	[SerializeField]
	protected Color m_ColorCorection = Color.white;

	protected Mesh m_Mesh;

	protected Mesh m_SharedMesh;

	protected void Awake()
	{
		MeshFilter component = GetComponent<MeshFilter>();
		m_SharedMesh = component.sharedMesh;
		// Reading mesh gives this renderer its own copy, so the writes in SetColor leave the
		// shared mesh's colours intact as the baseline.
		m_Mesh = component.mesh;
		SetColor(0);
	}

	public void SetColor(int index)
	{
		Color color = DragonHouseManager.Instance.GetColor(m_Type, index);
		float houseHueDif = DragonHouseManager.Instance.GetHouseHueDif(m_Type, index);
		Color[] colors = m_SharedMesh.colors;
		// Shifts under 0.01 in either direction are treated as no hue change, which skips the HSV
		// round trip.
		if (Mathf.Abs(houseHueDif) < 0.01f)
		{
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = colors[i] * color * m_ColorCorection;
			}
		}
		else
		{
			for (int j = 0; j < colors.Length; j++)
			{
				colors[j] = ChangeHue(colors[j], houseHueDif) * color * m_ColorCorection;
			}
		}
		m_Mesh.colors = colors;
	}

	public static Color ChangeHue(Color c, float dif)
	{
		Color.RGBToHSV(c, out var H, out var S, out var V);
		// The +1 keeps hue non-negative before wrapping: H 0.9 with dif 0.3 gives 2.2 % 1 = 0.2,
		// and with dif -0.5 gives 1.4 % 1 = 0.4.
		H = (H + dif % 1f + 1f) % 1f;
		c = Color.HSVToRGB(H, S, V);
		return c;
	}
}
