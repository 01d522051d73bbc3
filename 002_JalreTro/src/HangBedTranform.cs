/*
 * Each frame lays this object along segment A to B, anchored at one end, with its local up axis
 * turned toward C's side.
 */
using UnityEngine;

public class HangBedTranform : MonoBehaviour
{
	[SerializeField]
	protected Transform m_A;

	[SerializeField]
	protected Transform m_B;

	[SerializeField]
	protected Transform m_C;

	protected Vector3 m_InitialPosition;

	protected void Awake()
	{
		m_InitialPosition = transform.localPosition;
	}

	protected void LateUpdate()
	{
		Vector3 a = m_A.position;
		Vector3 b = m_B.position;
		Vector3 center = 0.5f * (a + b);
		Vector2 ac = center - m_C.position;
		ac = new Vector2(ac.y, -ac.x);

		Vector2 ab = b - a;
		// For A (0,0), B (2,0), C (1,-1) the dot is 2, so it anchors at (2,0) pointing left.
		if (Vector2.Dot(ac, ab) > 0.0f)
		{
			Vector3 temp = a;
			a = b;
			b = temp;
		}

		float ang = Vector2.SignedAngle(b - a, new Vector2(1.0f, 0.0f));
		transform.position = a;
		transform.localPosition = GameObjectHelper.SetZ(transform.localPosition, m_InitialPosition.z);
		transform.eulerAngles = new Vector3(0.0f, 0.0f, -ang);
	}
}
