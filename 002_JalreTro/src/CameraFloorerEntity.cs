/*
 * Describes a floor's varying bottom and top as polylines through marker transforms and returns
 * the interpolated height at any x. The markers' world positions are copied once in Awake.
 */
using UnityEngine;

public class CameraFloorerEntity : AdvancedMonoBehaviour
{
	[SerializeField] protected int m_Floor;
	[SerializeField] protected Transform[] m_TransformsMin;
	[SerializeField] protected Transform[] m_TransformsMax;

	protected Vector2[] m_Min, m_Max;
    public void Awake()
    {
		m_Min = new Vector2[m_TransformsMin.Length];
		for(int i = 0; i < m_TransformsMin.Length; i++)
        {
			m_Min[i] = m_TransformsMin[i].position;
        }
        m_Max = new Vector2[m_TransformsMax.Length];
        for (int i = 0; i < m_TransformsMax.Length; i++)
        {
            m_Max[i] = m_TransformsMax[i].position;
        }
    }

    public int GetFloor() { return m_Floor; }

    public float GetMin(float x)
    {
        return Calc(x, m_Min);
    }

    /// <summary>
    /// Points must be ordered by ascending x, and the array must hold at least one. An x outside
    /// the range gets the nearest end value; otherwise the height is linearly interpolated, so
    /// points (0,1) and (10,3) give 2 at x 5.
    /// </summary>
    protected float Calc(float x, Vector2[] v)
    {
        if (x <= v[0].x)
		{
			return v[0].y;
		}
		if (x >= v[v.Length - 1].x)
		{
			return v[v.Length - 1].y;
		}
		for (int j = 1; j < v.Length; j++)
		{
			if (x >= v[j - 1].x && x <= v[j].x)
			{
				float x2 = (x - v[j - 1].x) / (v[j].x - v[j - 1].x);
				return (1f - x2) * v[j - 1].y + x2 * v[j].y;
			}
		}
        return 0;
    }
    public float GetMax(float x)
    {
        return Calc(x, m_Max);
    }
}
