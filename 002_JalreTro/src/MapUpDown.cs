/*
 * Bobs the object up and down on a sine wave around its parent's origin, with a random start phase
 * so separate bobbers move out of step.
 */
using UnityEngine;

public class MapUpDown : MonoBehaviour
{
	[SerializeField]
	protected float m_Amplitude = 0.08f;

	[SerializeField]
	protected float m_Speed = 2f;

	protected float m_Time;

	protected void Awake()
	{
		m_Time = Random.Range(0f, 30f);
	}

	protected void Update()
	{
		m_Time += Time.deltaTime * m_Speed;
		base.transform.localPosition = new Vector3(0f, Mathf.Sin(m_Time) * m_Amplitude, 0f);
	}
}
