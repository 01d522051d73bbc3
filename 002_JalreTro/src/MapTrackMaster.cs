/*
 * Runs a closed looping track through the child points of a path and advances a normalized
 * position around it at a fixed world speed, starting from a random point. Other scripts read the
 * position factor and the loop length, and sample points by fraction using Hermite looping
 * interpolation.
 */
using UnityEngine;

public class MapTrackMaster : MonoBehaviour
{
	[SerializeField]
	protected float m_Speed;

	[SerializeField]
	protected Transform m_PathTransform;

	protected Vector3[] m_Positions;

	protected float[] m_Lengths;

	protected float m_Length;

	protected float m_FPosition;

	protected void Awake()
	{
		Transform[] childTransforms = GameObjectHelper.GetChildTransforms(m_PathTransform);
		m_Positions = new Vector3[childTransforms.Length];
		for (int i = 0; i < childTransforms.Length; i++)
		{
			m_Positions[i] = childTransforms[i].position;
		}
		m_Length = 0f;
		m_Lengths = new float[childTransforms.Length];
		for (int j = 0; j < childTransforms.Length; j++)
		{
			// The last segment joins the final point back to the first, closing the loop, and
			// lengths are measured in x and y only.
			m_Lengths[j] = Vector2.Distance(m_Positions[j], m_Positions[(j + 1) % m_Positions.Length]);
			m_Length += m_Lengths[j];
		}
		m_FPosition = Random.Range(0f, 1f);
	}

	public Vector3 GetPosition(float a)
	{
		int num = m_Lengths.Length - 1;
		float time = 1f;
		// Converts the fraction to a distance and walks the segments; if no segment contains it,
		// the result falls back to the end of the last segment. Example: with lengths 2, 3 and 5
		// (total 10) and a = 0.4, the distance 4 passes the first segment and leaves 2 inside the
		// second, giving time 2/3 on segment 1.
		float num2 = m_Length * a;
		for (int i = 0; i < m_Lengths.Length; i++)
		{
			if (num2 <= m_Lengths[i])
			{
				num = i;
				time = num2 / m_Lengths[i];
				break;
			}
			num2 -= m_Lengths[i];
		}
		return Geometry.Hermite3DLoop(m_Positions, num, time, 0.05f, 0.5f);
	}

	private void Update()
	{
		// Speed in units per second divided by the loop length gives the fraction per second,
		// which is then wrapped into [0, 1).
		float num = m_Speed / m_Length;
		m_FPosition += Time.deltaTime * num;
		m_FPosition %= 1f;
	}

	public float GetPositionFactor()
	{
		return m_FPosition;
	}

	public float GetLength()
	{
		return m_Length;
	}
}
