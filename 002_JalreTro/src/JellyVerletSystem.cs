/*
 * Wobbles the jelly by stretching m_LineRootTransform vertically; movement raises the amplitude,
 * which decays over time and is ignored while the system is inactive.
 */
using UnityEngine;

public class JellyVerletSystem : DynamicVerletSystem
{
	[SerializeField]
	protected Transform m_LineRootTransform;

	[SerializeField]
	protected float m_WiggleDistance;

	[SerializeField]
	protected float m_WiggleSpeed;

	protected float m_Amplitude;
	protected float m_Time;

	public override void Update()
	{
		base.Update();

		if (!m_Active)
		{
			return;
		}

		if (m_Amplitude > 0.0f)
		{
			m_Time += m_WiggleSpeed * Time.deltaTime;
			m_LineRootTransform.localScale = new Vector3(1.0f, m_Amplitude * Mathf.Sin(m_Time) * m_WiggleDistance + 
				1.0f, 1.0f);

			// Decays 0.5 per second, so a full amplitude of 1 dies out after 2 seconds.
			m_Amplitude = Mathf.Clamp(m_Amplitude - 0.5f * Time.deltaTime, 0.0f, 1.0f);
		}
	}

	protected override void ObjectMoved(float distance)
	{
		m_Amplitude = Mathf.Clamp(m_Amplitude + 0.5f * distance, 0.0f, 1.0f);
	}
}
