/*
 * Singleton map camera rig that remembers its starting local position.
 */
using UnityEngine;

public class MapCameraControll : CameraControllBase
{
	public static MapCameraControll Instance;

	protected Vector3 m_InitialLocalPosition;

	protected override void Awake()
	{
		InstanceStart(ref Instance);
		base.Awake();
		m_InitialLocalPosition = transform.localPosition;
	}

	protected override void OnDestroy()
	{
		InstanceStop(ref Instance);
	}

	public Vector3 GetInitialLocalPosition()
	{
		return m_InitialLocalPosition;
	}

	public Vector3 GetLookAtLocalPosition(Vector3 p)
	{
		Vector3 p1 = m_Camera.transform.localPosition;
		// The camera is moved to p only to read its local coordinates; it is restored before
		// returning.
		m_Camera.transform.position = p;

		Vector3 p2 = m_Camera.transform.localPosition;

		// Returning to the initial height also pulls back in z by 0.6 per unit: initial y 10 and
		// p2.y 4 give y 10 and z reduced by 3.6.
		float dy = m_InitialLocalPosition.y - p2.y;
		p2.y += dy;
		p2.z -= 0.6f * dy;

		m_Camera.transform.localPosition = p1;
		return p2;
	}
}
