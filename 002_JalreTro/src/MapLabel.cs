/*
 * Fades a text label and its shadow together, and fades the label in on start. The shadow's alpha
 * lags behind the text's, so the shadow appears only once the text is mostly opaque, and it is
 * capped at the shadow's authored alpha.
 */
using System.Collections;
using UnityEngine;

public class MapLabel : CoroutineMonoBehaviour
{
	[SerializeField]
	protected TextMesh m_TextMesh;

	[SerializeField]
	protected TextMesh m_ShadowMesh;

	protected Color m_ShadowColor;

	public override void Start()
	{
		m_ShadowColor = m_ShadowMesh.color;
		Enable(e: true);
	}

	public void Enable(bool e)
	{
		// Keyed, so a new fade replaces one still running.
		StartCoroutine("Alpha", AlphaMethod((!e) ? 0f : 1f));
	}

	protected IEnumerator AlphaMethod(float alphaTarget)
	{
		Color color = m_TextMesh.color;
		while (color.a != alphaTarget)
		{
			float a = color.a;
			// Fades at 1 per second, so a full fade takes one second.
			a = Mathf.MoveTowards(a, alphaTarget, 1f * Time.deltaTime);
			color.a = a;
			m_TextMesh.color = color;
			Color color2 = m_ShadowMesh.color;
			// Example: with an authored shadow alpha of 0.6, the shadow gets clamp(a − 0.4, 0,
			// 0.6), so a text alpha of 0.7 gives 0.3 and full text gives 0.6.
			color2.a = Mathf.Clamp(a - (1f - m_ShadowColor.a), 0f, m_ShadowColor.a);
			m_ShadowMesh.color = color2;
			yield return null;
		}
	}
}
