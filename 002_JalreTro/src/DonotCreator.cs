/*
 * Every 100th fixed frame, if none of the creators holds a spawned child, it restarts the
 * particles, plays the magic sound and starts a half-second timer. When the timer runs out, each
 * creator spawns one object parented under itself. If the object is disabled during the wait, the
 * spawn happens at once.
 */
using UnityEngine;

public class DonotCreator : AdvancedMonoBehaviour
{
	[SerializeField]
	protected ObjectInstanceCreator[] m_Creators;

	[SerializeField]
	protected Transform m_Particles;

	[SerializeField]
	protected SoundType m_MagicSound;

	protected float m_Time;


	protected void OnDisable()
	{
		if (m_Time > 0f)
		{
			CreateDonut();
		}

		m_Particles.gameObject.SetActive(false);
	}

	protected void FixedUpdate()
	{
		if (AdvancedTime.Instance.GetFixedFrame() % 100 == 0)
		{
			foreach (ObjectInstanceCreator c in m_Creators)
			{
				if (GameObjectHelper.GetChildTransforms(c.transform).Length > 0)
				{
					// Any existing child ends this step early, including the countdown below.
					return;
				}
			}

			m_Particles.gameObject.SetActive(false);
            // Turning the particles off and on again restarts them from the beginning.
            m_Particles.gameObject.SetActive(true);

            SoundManager.Instance.CreateAudio(m_MagicSound, 0f, false, transform, true);

			m_Time = 0.5f;
		}

        if (m_Time > 0f)
        {
			m_Time -= Time.fixedDeltaTime;

			if (m_Time <= 0f)
            {
                CreateDonut();
            }
        }
    }
    
	protected void CreateDonut()
    {
		foreach (ObjectInstanceCreator c in m_Creators)
		{
			c.CreateObject().transform.parent = c.transform;
		}

        m_Time = 0f;
    }
}
