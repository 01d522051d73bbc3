/*
 * Scatters entities of random size at random distances along the base line's moving row of points.
 * Each entity sways sideways along the line's perpendicular with its own sine phase and speed.
 * Rotation is updated only every third fixed frame, offset by a per-instance hash.
 */
using UnityEngine;

public class MapCompany : MapSimpleLine
{
	[SerializeField]
	protected Transform[] m_Entities;

	[SerializeField]
	protected float m_PrependDistance;

	protected float[] m_Distances;

	protected float[] m_SinTime;

	protected float[] m_SinSpeed;

	protected int m_Hash;

	protected override void Awake()
	{
		base.Awake();
		Transform[] entities = m_Entities;
		foreach (Transform obj in entities)
		{
			obj.localScale = Vector3.one * Random.Range(0.5f, 1.2f);
		}
		float num = GetSegmenstLength();
		m_Distances = new float[m_Entities.Length];
		for (int i = 0; i < m_Distances.Length; i++)
		{
			m_Distances[i] = Random.Range(0f, num);
		}
		m_SinTime = new float[m_Entities.Length];
		m_SinSpeed = new float[m_Entities.Length];
		for (int j = 0; j < m_SinTime.Length; j++)
		{
			m_SinTime[j] = Random.Range(0f, 200f);
			m_SinSpeed[j] = Random.Range(0.7f, 1.3f);
		}
		// The hash falls between 0 and 99, so different instances rotate on different frames.
		m_Hash = Mathf.Abs(GetHashCode() % 100);
	}

	protected override void Update()
	{
		base.Update();
		// Perpendiculars must be recomputed after base.Update has moved the points and before they
		// are sampled.
		CalcPrepends();
		bool flag = (AdvancedTime.Instance.GetFixedFrame() + m_Hash) % 3 == 0;
		for (int i = 0; i < m_Entities.Length; i++)
		{
			m_SinTime[i] += 0.5f * Time.deltaTime * m_SinSpeed[i];
			float num = Mathf.Sin(m_SinTime[i]);
			Vector3 segmentPerpend = GetSegmentPerpend(m_Distances[i]);
			// The offset is the perpendicular times a sine in [−1, 1] times m_PrependDistance, so
			// each entity swings at most that far to either side.
			Vector3 position = GetSegmentPosition(m_Distances[i]) + segmentPerpend * num * m_PrependDistance;
			m_Entities[i].position = position;
			if (flag)
			{
				float z = Geometry.Angle((Vector2)segmentPerpend);
				m_Entities[i].localEulerAngles = new Vector3(0f, z, 0f);
			}
		}
	}
}
