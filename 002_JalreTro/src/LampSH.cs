/*
 * A snapper holder that lights a lamp in the colour of the diamond snapped into it. On release it
 * switches the light, particles and zigzag effects off, reusing the colour kept in m_Color.
 */
using UnityEngine;

/// <summary>
/// Снаппер-холдер отвечающий за механику с лампами
/// </summary>
public class LampSH : DiamondSnapperHolder
{
	[SerializeField] protected SpriteAlphaFlickering m_LightFlickering;
	[SerializeField] protected ParticleSystem m_Particles;
	[SerializeField] protected RandomZigZagFlyHub m_ZigZags;
	
	protected Color m_Color;

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		// With several Diamond children each call overwrites the colour, so the last one visited
		// sets the light.
		snapper.GetParentObject().RunChilds<Diamond>((Diamond d) =>
		{
			Color c = MultiDiamondMeshExporter.Instance.GetColor(d.GetColor());
			EnableLight(true, c, snapper);
		});
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		EnableLight(false, m_Color, snapper);
	}

	protected virtual void EnableLight(bool value, Color color, Snapper snaper)
	{
		m_Color = color;
		m_LightFlickering.GetComponent<SpriteRenderer>().color = color;
		m_LightFlickering.SetOn(value);
		if (m_Particles != null)
		{
			m_Particles.EnableEmission(value);
		}
		m_ZigZags?.Enable(value, "lamp");
	}

	public override void ResetState()
	{
		EnableLight(false, m_Color, null);
		m_LightFlickering.Reset();
	}
}
