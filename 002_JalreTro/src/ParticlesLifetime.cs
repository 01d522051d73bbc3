/*
 * Added to a spawned particle effect to end it: after the first time emission stops on every
 * particle system below the object, so the particles already flying can fade out, and after the
 * second time (counted from the same start) the whole object is destroyed. Set(2, 6) stops
 * emitting at 2 seconds and removes the effect at 6.
 */
using UnityEngine;

public class ParticlesLifetime : MonoBehaviour
{
    protected float m_StopTime;
    protected float m_DestroyTime;
    protected float m_Time;
    protected bool m_Stopped;

    public void Set(float stopTime, float destroyTime)
    {
        m_StopTime = stopTime;
        m_DestroyTime = destroyTime;
        m_Time = 0f;
        m_Stopped = false;
    }

    protected void Update()
    {
        m_Time += Time.deltaTime;

        if (!m_Stopped && m_Time >= m_StopTime)
        {
            m_Stopped = true;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.EnableEmission(false);
            }
        }

        if (m_Time >= m_DestroyTime)
        {
            Destroy(gameObject);
        }
    }
}
