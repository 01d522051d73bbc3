/*
 * Holds a polyline built from the world positions of its child transforms, with a height for each
 * point read from that child's local x scale, plus the index of the island it leads to. Positions
 * and heights are sampled by distance along the line and clamp to its ends.
 */
using UnityEngine;

public class MapTrack : AdvancedMonoBehaviour
{
	[SerializeField]
	protected int m_ToProjectIndex;

	protected Vector3[] m_Path;

	protected float[] m_Height;

	protected float m_Length;

	protected void Awake()
	{
		// Points are captured once here, so moving the children later does not change the track.
		Transform[] childTransforms = GameObjectHelper.GetChildTransforms(base.transform);
		m_Path = new Vector3[childTransforms.Length];
		for (int i = 0; i < m_Path.Length; i++)
		{
			m_Path[i] = childTransforms[i].position;
		}
		for (int j = 1; j < m_Path.Length; j++)
		{
			m_Length += Vector3.Distance(m_Path[j - 1], m_Path[j]);
		}
		m_Height = new float[childTransforms.Length];
		for (int k = 0; k < m_Height.Length; k++)
		{
			m_Height[k] = childTransforms[k].localScale.x;
		}
	}

	public int GetProjectIndex()
	{
		return m_ToProjectIndex;
	}

	public float GetLength()
	{
		return m_Length;
	}

	public float GetHeight(float l)
	{
		if (l <= 0f)
		{
			return m_Height[0];
		}
		if (l >= m_Length)
		{
			return m_Height[m_Path.Length - 1];
		}
		// Uses the same segment walk as GetPosition, but interpolates between the heights of the
		// two points instead.
		for (int i = 1; i < m_Path.Length; i++)
		{
			float num = Vector3.Distance(m_Path[i - 1], m_Path[i]);
			if (num >= l)
			{
				float num2 = l / num;
				return (1f - num2) * m_Height[i - 1] + num2 * m_Height[i];
			}
			l -= num;
		}
		return m_Height[0];
	}

	public Vector3 GetPosition(float l)
	{
		if (l <= 0f)
		{
			return m_Path[0];
		}
		if (l >= m_Length)
		{
			return m_Path[m_Path.Length - 1];
		}
		// Subtracts each segment's length until the remaining distance falls inside a segment,
		// then interpolates linearly. Example: with segments of 3 and 4 and l = 5, 5 exceeds 3 so
		// l becomes 2, and 2/4 = 0.5 gives the midpoint of the second segment.
		for (int i = 1; i < m_Path.Length; i++)
		{
			float num = Vector3.Distance(m_Path[i - 1], m_Path[i]);
			if (num >= l)
			{
				float num2 = l / num;
				return (1f - num2) * m_Path[i - 1] + num2 * m_Path[i];
			}
			l -= num;
		}
		return m_Path[0];
	}
}
