/*
 * Sizes and fades a hanging bed's shadow by the bed's height above the shadow pivot, and keeps the
 * shadow horizontally under the bed, recomputed every frame.
 */
using UnityEngine;

public class HangBedShadow : MonoBehaviour
{
	[SerializeField]
	protected Transform m_ShadowTransform;
	[SerializeField]
	protected Transform m_ShadowOrentTransform;
	[SerializeField]
	protected Transform m_BedOrentTransform;

	[SerializeField]
	protected MeshRenderer m_Renderer;

	[SerializeField]
	protected float m_Distance;

	[SerializeField]
	protected float m_MinScale;
	[SerializeField]
	protected float m_MaxScale;

	[SerializeField]
	protected float m_MinAlpha;
	[SerializeField]
	protected float m_MaxAlpha;

	private void Update()
	{
		Vector3 bedPosition = m_BedOrentTransform.position;
		float shadowDistane = Mathf.Abs(m_ShadowOrentTransform.position.y - bedPosition.y);

		// The factor is 1 while the gap is within m_Distance, then m_Distance/gap; distance 2 and
		// gap 4 give 0.5, halfway between min and max.
		float factor = Mathf.Clamp(m_Distance / shadowDistane, 0.0f, 1.0f);
		float scale = m_MinScale + factor * (m_MaxScale - m_MinScale);
		float alpha = m_MinAlpha + factor * (m_MaxAlpha - m_MinAlpha);

		m_ShadowOrentTransform.localScale = scale * Vector3.one;

		Vector3 shadowBasePosition = m_ShadowTransform.position;
		m_ShadowTransform.position = new Vector3(bedPosition.x, shadowBasePosition.y, shadowBasePosition.z);
		m_Renderer.sharedMaterial.color = new Color(1.0f, 1.0f, 1.0f, alpha);
	}
}
