/*
 * Copies another transform's world position onto this one every frame, after all Update calls have
 * run.
 */
using UnityEngine;

public class TrackPositionOfTransform : MonoBehaviour 
{
	[SerializeField] protected Transform m_Transform;

	void LateUpdate ()
	{
		transform.position = m_Transform.position;
	}
}
