/*
 * Places a row of transforms along a looping master track. The transforms are spaced by a fixed
 * step and offset from the master's moving position, so the row travels with it. Subclasses call
 * CalcPrepends after Update to get a sideways direction at each point, then sample positions and
 * perpendiculars by distance along the row.
 */
using UnityEngine;

public class MapSimpleLine : MonoBehaviour
{
	[SerializeField]
	protected MapTrackMaster m_Master;

	[SerializeField]
	protected float m_DistanceFromMaster;

	[SerializeField]
	protected Transform[] m_Transforms;

	[SerializeField]
	protected float m_TransformsStep;

	protected Vector3[] m_CurPositions;

	protected Vector3[] m_CurPositionsBackRot;

	protected Vector3[] m_Perpend;

	protected Quaternion m_Rotation;

	protected Quaternion m_RotationInvert;

	protected float m_SegmentLength;

	protected float m_SegmentStep;

	protected float m_SegmentStepInv;

	protected virtual void Awake()
	{
		m_CurPositions = new Vector3[m_Transforms.Length];
		m_CurPositionsBackRot = new Vector3[m_Transforms.Length];
		m_Perpend = new Vector3[m_Transforms.Length];
		Quaternion rhs = default(Quaternion);
		rhs.eulerAngles = new Vector3(-90f, 0f, 0f);
		// The working plane is this object's rotation turned −90° about x; perpendiculars are
		// computed inside that plane.
		m_Rotation = base.transform.rotation * rhs;
		m_RotationInvert = Quaternion.Inverse(m_Rotation);
		// The row's length is the step times the number of gaps; for example, 5 transforms with a
		// step of 0.5 give 2.0.
		m_SegmentLength = Mathf.Abs(m_TransformsStep * (float)(m_Transforms.Length - 1));
		m_SegmentStep = Mathf.Abs(m_TransformsStep);
		m_SegmentStepInv = 1f / m_SegmentStep;
	}

	protected virtual void Update()
	{
		// Converts the distance offset into a fraction of the master loop and wraps it into [0,
		// 1). The +1 keeps small negative offsets positive: a factor of 0.1 with an offset of −20
		// on a loop of length 100 gives (0.1 − 0.2 + 1) % 1 = 0.9.
		float num = (m_Master.GetPositionFactor() + m_DistanceFromMaster / m_Master.GetLength() + 1f) % 1f;
		float length = m_Master.GetLength();
		// Each following transform sits step/length further along the loop, so a negative step
		// lays the row out backwards.
		float num2 = m_TransformsStep / length;
		float num3 = 0f;
		for (int i = 0; i < m_Transforms.Length; i++)
		{
			m_CurPositions[i] = m_Master.GetPosition((num + num3 + 1f) % 1f);
			m_Transforms[i].position = m_CurPositions[i];
			num3 += num2;
		}
	}

	protected void CalcPrepends()
	{
		// Rotates the points into the working plane so that a 2D direction (x, y) can be turned
		// 90° to (y, −x) and then rotated back to world space.
		for (int i = 0; i < m_CurPositionsBackRot.Length; i++)
		{
			m_CurPositionsBackRot[i] = m_RotationInvert * m_CurPositions[i];
		}
		Vector2 normalized = (m_CurPositionsBackRot[1] - m_CurPositionsBackRot[0]).normalized;
		m_Perpend[0] = m_Rotation * new Vector3(normalized.y, 0f - normalized.x, 0f);
		// Interior points use the average of the incoming and outgoing directions, while the two
		// end points use their single adjoining segment; at least two points are required.
		for (int j = 1; j < m_CurPositionsBackRot.Length - 1; j++)
		{
			Vector2 rhs = m_CurPositionsBackRot[j] - m_CurPositionsBackRot[j - 1];
			Vector2 rhs2 = m_CurPositionsBackRot[j + 1] - m_CurPositionsBackRot[j];
			normalized = 0.5f * (rhs + rhs2);
			normalized.Normalize();
			m_Perpend[j] = m_Rotation * new Vector3(normalized.y, 0f - normalized.x, 0f);
		}
		normalized = (m_CurPositionsBackRot[m_CurPositionsBackRot.Length - 1] - m_CurPositionsBackRot[m_CurPositionsBackRot.Length - 2]).normalized;
		m_Perpend[m_Perpend.Length - 1] = m_Rotation * new Vector3(normalized.y, 0f - normalized.x, 0f);
	}

	protected Vector3 GetSegmentPosition(float f)
	{
		try
		{
			// The segment index is f divided by the step, clamped so that index + 1 stays valid,
			// and the fraction is the rest of f past that index, in steps. Example: with step 0.5
			// and f = 1.2, the index is 2 and the fraction is 0.4. Any exception returns Vector3.zero.
			int num = Mathf.Clamp((int)(f * m_SegmentStepInv), 0, m_CurPositions.Length - 2);
			float num2 = (f - num * m_SegmentStep) * m_SegmentStepInv;
			return (1f - num2) * m_CurPositions[num] + num2 * m_CurPositions[num + 1];
		}
		catch (System.Exception)
		{
			return Vector3.zero;
		}
	}

	protected Vector3 GetSegmentPerpend(float f)
	{
		try
		{
			// Samples the perpendiculars with the same index and fraction as GetSegmentPosition.
			int num = Mathf.Clamp((int)(f * m_SegmentStepInv), 0, m_CurPositions.Length - 2);
			float num2 = (f - num * m_SegmentStep) * m_SegmentStepInv;
			return (1f - num2) * m_Perpend[num] + num2 * m_Perpend[num + 1];
		}
		catch (System.Exception)
		{
			return Vector3.zero;
		}
	}

	protected float GetSegmenstLength()
	{
		return m_SegmentLength;
	}
}
