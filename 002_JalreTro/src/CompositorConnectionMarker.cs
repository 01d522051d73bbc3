/*
 * Fades a marker sprite in or out at 2 alpha per second, so a full fade takes half a second. While
 * it runs, it keeps the sprite the same size on screen despite parent scale and camera zoom. A
 * fade-in stops at alpha 1 and keeps resizing; a fade-out ends the loop and hides the renderer.
 */
using System.Collections;
using UnityEngine;

public class CompositorConnectionMarker : CoroutineMonoBehaviour
{
	[SerializeField]
	protected SpriteRenderer m_SpriteRenderer;

	/// <summary>
	/// Sign of the fade: 1 fades in, -1 fades out, and 0 holds the current alpha.
	/// </summary>
	protected int m_Direction;

	protected float m_Alpha;

	protected void Awake()
	{
		m_Alpha = 0f;
		((Renderer)m_SpriteRenderer).enabled = false;
	}

	public void SetAvailable(bool a)
	{
		m_Direction = (a ? 1 : (-1));
		((Renderer)m_SpriteRenderer).enabled = true;
		StartCoroutine("AlphaMethod", AlphaMethod());
	}

	protected IEnumerator AlphaMethod()
	{
		while (true)
		{
			if (m_Direction != 0)
			{
				m_Alpha = Mathf.Clamp(m_Alpha + (float)m_Direction * 2f * Time.deltaTime, 0f, 1f);
				m_SpriteRenderer.color = new Color(1f, 1f, 1f, m_Alpha);
				// Snaps to exactly 1 or 0 near the ends, so the alpha does not settle just short
				// of them.
				if (m_Direction > 0 && m_Alpha > 0.99f)
				{
					m_Alpha = 1f;
					m_Direction = 0;
				}
				if (m_Direction < 0 && m_Alpha < 0.01f)
				{
					m_Alpha = 0f;
					m_Direction = 0;
					break;
				}
			}
			float x = ((Component)this).transform.lossyScale.x;
			// A parent scale under 0.2 is treated as 0.2, which caps the enlargement at five
			// times.
			x = Mathf.Clamp(x, 0.2f, float.MaxValue);
			float num = 1f / CameraControll.Instance.GetOrthoFinalScale();
			((Component)m_SpriteRenderer).transform.localScale = Vector3.one * (num / x);
			yield return null;
		}
		((Renderer)m_SpriteRenderer).enabled = false;
		StopCoroutine("AlphaMethod");
	}
}
