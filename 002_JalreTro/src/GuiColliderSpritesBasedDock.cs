/*
 * Fades every SpriteRenderer under a sprites root in and out whenever the dock's visibility
 * changes, easing alpha toward 0 or 1 each frame. With the scale-off option set, the root is also
 * parked far off screen while fully faded and moved back as soon as it starts to show. Sprites
 * always begin fully transparent.
 */
using UnityEngine;

public class GuiColliderSpritesBasedDock : GuiColliderBasedDock
{
	[SerializeField]
	protected Transform m_SpritesTransform;

	[SerializeField]
	protected bool m_ScaleOff;

	protected float m_Alpha;

	protected float m_TargetAlpha;

	protected Vector3 m_Position;

	protected void Awake()
	{
		if (m_ScaleOff)
		{
			// Stores the authored position before parking, so the root can later be moved back to
			// it.
			m_Position = m_SpritesTransform.localPosition;
			InScreenPosition(e: false);
		}
		StaticRunChilds(m_SpritesTransform, delegate(SpriteRenderer r)
		{
			r.color = new Color(1f, 1f, 1f, 0f);
		});
	}

	protected void InScreenPosition(bool e)
	{
		m_SpritesTransform.localPosition = ((!e) ? (Vector3.one * 1000f) : m_Position);
		base.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
	}

	protected override void SetVisible(bool visible)
	{
		base.SetVisible(visible);
		m_TargetAlpha = ((!visible) ? 0f : 1f);
	}

	protected void Update()
	{
		if (m_Alpha != m_TargetAlpha)
		{
			float alpha = m_Alpha;
			// At a rate of 4 per second, a full fade between 0 and 1 takes 0.25 seconds.
			m_Alpha = Mathf.MoveTowards(m_Alpha, m_TargetAlpha, Time.deltaTime * 4f);
			StaticRunChilds(m_SpritesTransform, delegate(SpriteRenderer r)
			{
				r.color = new Color(1f, 1f, 1f, m_Alpha);
			});
			// The root moves only when alpha crosses 0.001 in either direction, so parking happens
			// once per fade rather than every frame.
			if (m_ScaleOff && ((m_Alpha > 0.001f && alpha <= 0.001f) || (alpha > 0.001f && m_Alpha <= 0.001f)))
			{
				InScreenPosition(m_Alpha > 0.001f);
			}
		}
	}
}
