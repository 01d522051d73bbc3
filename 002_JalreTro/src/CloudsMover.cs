/*
 * Scrolls cloud renderers sideways at a shared speed scaled per cloud, wrapping each one to the
 * other side once it passes the left or right marker. Init caches the marker positions and picks
 * the per-cloud factors, so markers moved later are ignored and m_Renderers must not grow after
 * Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudsMover : AdvancedMonoBehaviourWithInit
{
	[SerializeField] protected float m_Speed = default;
	[SerializeField] protected List<Renderer> m_Renderers = default;
	[SerializeField] protected Transform m_L = default;
	[SerializeField] protected Transform m_R = default;
	
	protected Vector3 m_LPosition;
	protected Vector3 m_RPosition;
	protected float[] m_Speeds;

	protected override void Init ()
	{
		base.Init();
		m_LPosition = m_L.position;
		m_RPosition = m_R.position;
		m_Speeds = new float[m_Renderers.Count];

		for (int i = 0; i < m_Speeds.Length; ++i)
		{
			// The integer Random.Range excludes its maximum, so values 700 to 1199 give factors
			// from 0.7 to 1.199.
			m_Speeds[i] = Random.Range(700, 1200) / 1000f;
		}
	}
	
	protected void Update ()
	{
		for (int i = 0; i < m_Renderers.Count; ++i)
		{
			var rend = m_Renderers[i];
			var pos = rend.transform.position;

			// A positive m_Speed moves clouds toward smaller x.
			pos.x -= Time.deltaTime * m_Speed * m_Speeds[i];

			// Half the world-space width from the renderer bounds.
			float cloudWidth = 0.5f * rend.bounds.size.x;

			if (m_Speed > 0)
			{
				// For example, with the left marker at -10, a half-width of 2 and x at -12.1, the
				// sum -10.1 passes the marker and the cloud jumps to the right marker's x plus 2.
				if (cloudWidth + pos.x < m_LPosition.x)
					pos.x = m_RPosition.x + cloudWidth;
			}
			else
			{
				// The mirror rule for negative speed: a cloud whose left edge passes the right
				// marker restarts just left of the left one.
				if (pos.x - cloudWidth > m_RPosition.x)
					pos.x = m_LPosition.x - cloudWidth;
			}

			rend.transform.position = pos;
		}
	}
}
