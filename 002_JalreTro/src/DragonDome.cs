/*
 * Shows or hides the glass dome. SetView enables the physics bodies for every view except Nothing
 * and sets the fade direction. Update then moves the glass alpha one unit per second, clamped to
 * 0..1.
 */
using UnityEngine;

public class DragonDome : AdvancedMonoBehaviour
{
	[SerializeField]
	protected Transform m_DomePhysics;

	[SerializeField]
	protected Transform m_DomeGraphics;

	protected float m_Direction;

	protected float m_Alpha;

	protected float m_PrevAlpha = -1f;

	public void SetView(DragonDomeView type, bool fast)
	{
		// The view with value 0 fades the glass in; any other value fades it out.
		m_Direction = ((type != 0) ? (-1f) : 1f);
		if (fast)
		{
			m_Alpha = ((m_Direction > 0f) ? 1f : 0f);
			SetGlassAlpha(m_Alpha);
		}
		StaticRunChilds(m_DomePhysics, delegate(PhysicsBody body)
		{
			body.EnableBy(type != DragonDomeView.Nothing, GetHashCode().ToString());
		});
		StaticRunChilds(m_DomePhysics, delegate(PhysicsBody body)
		{
			body.Refresh();
		});
	}

	protected void Update()
	{
		m_Alpha = Mathf.Clamp01(m_Alpha + m_Direction * Time.deltaTime);
		SetGlassAlpha(m_Alpha);
	}

	/// <summary>
	/// Skips the work when alpha is unchanged. The graphics object is deactivated at alpha 0.01 or
	/// below. Each renderer's material color is set to white with that alpha.
	/// </summary>
	protected void SetGlassAlpha(float a)
	{
		if (m_PrevAlpha != a)
		{
			((Component)m_DomeGraphics).gameObject.SetActive(a > 0.01f);
			StaticRunChilds(m_DomeGraphics, delegate(MeshRenderer r)
			{
				((Renderer)r).material.color = new Color(1f, 1f, 1f, a);
			});
			m_PrevAlpha = a;
		}
	}
}
