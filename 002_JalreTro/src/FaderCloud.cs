/*
 * Spins the object around z at a random speed of 10 to 40 degrees per second, starting from its
 * initial rotation.
 */
using UnityEngine;

public class FaderCloud : MonoBehaviour
{
	protected Vector3 m_Rotation;

	protected float m_Mul;

	// Use this for initialization
	void Start()
	{
		// The angle is built up in this field rather than read back from the transform each frame.
		m_Rotation = transform.localEulerAngles;

		m_Mul = UnityEngine.Random.Range(10f, 40f);
	}

	// Update is called once per frame
	void Update()
	{
		m_Rotation.z += Time.deltaTime * m_Mul;

		transform.localEulerAngles = m_Rotation;
	}
}
