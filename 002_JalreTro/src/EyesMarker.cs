/*
 * Tags a transform with an eye marker type and draws a white wire sphere gizmo at it.
 */
using UnityEngine;

public class EyesMarker : MonoBehaviour
{
	[SerializeField]
	public EyesMarkerType Name;
	
	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, 0.1f);
	}
}
