/*
 * Smooth random noise in 0..1. Knots with random values in 0..1 are spaced by a random duration
 * between the two periods given to the constructor, and GetPosition follows the Hermite curve
 * through them at the time accumulated by AddTime. The curve is clamped to 0..1, since the spline
 * can overshoot its knots a little.
 */
using UnityEngine;

public class RandomHermite
{
    protected float m_MinPeriod;
    protected float m_MaxPeriod;
    protected float m_Period;
    protected float m_Time;
    protected float[] m_Knots = new float[4];

    public RandomHermite(float minPeriod, float maxPeriod)
    {
        m_MinPeriod = minPeriod;
        m_MaxPeriod = maxPeriod;
        for (int i = 0; i < m_Knots.Length; i++)
        {
            m_Knots[i] = Random.value;
        }
        m_Period = NextPeriod();
    }

    public void AddTime(float t)
    {
        m_Time += t;
        while (m_Time >= m_Period)
        {
            m_Time -= m_Period;
            m_Knots[0] = m_Knots[1];
            m_Knots[1] = m_Knots[2];
            m_Knots[2] = m_Knots[3];
            m_Knots[3] = Random.value;
            m_Period = NextPeriod();
        }
    }

    /// <summary>
    /// A period of zero would never be left, so a tiny minimum is kept.
    /// </summary>
    protected float NextPeriod()
    {
        return Mathf.Max(Random.Range(m_MinPeriod, m_MaxPeriod), 0.0001f);
    }

    public float GetPosition()
    {
        return Mathf.Clamp01(Geometry.Hermite(m_Knots[0], m_Knots[1], m_Knots[2], m_Knots[3], m_Time / m_Period, 0f, 0f));
    }
}
