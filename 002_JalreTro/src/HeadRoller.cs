/*
 * Sways a transform around z between m_AutoMin and m_AutoMax until paused. Pause holds the last
 * angle, and ResetState resumes the sway.
 */
using UnityEngine;

public class HeadRoller : InteractableObject
{
	[SerializeField] protected Transform m_Transform;
	[SerializeField] protected float m_AutoMin;
	[SerializeField] protected float m_AutoMax;
	[SerializeField] protected float m_S1Time;
	[SerializeField] protected float m_S2Time;

	protected bool m_Pause;

	public void Pause(bool p)
	{
		m_Pause = p;
	}

	void Update()
	{
		if (!m_Pause)
		{
			float time = Time.time;
			// The product of two sines gives an irregular wave in -1 to 1, with the two fields as
			// angular speeds in radians per second.
			float cycle = Mathf.Sin(time * m_S1Time) * Mathf.Sin(time * m_S2Time);
			// The wave is remapped to 0 to 1. For example, a product of 0 with min -5 and max 5
			// gives an angle of 0.
			cycle = 0.5f + 0.5f * cycle;
			float amplitude = m_AutoMax - m_AutoMin;
			float v = m_AutoMin + amplitude * cycle;
			m_Transform.localEulerAngles = new Vector3(0, 0, v);
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		m_Pause = false;
	}


}
