/*
 * Draws white gizmo lines through the children in order, closing back to the first child unless
 * m_DoNotLoop is set.
 */
using UnityEngine;

public class MapDebugLine : MonoBehaviour
{
	[SerializeField] protected bool m_DoNotLoop;
	protected void OnDrawGizmos()
	{
		
		Gizmos.color = Color.white;
		Transform[] allChilds = GameObjectHelper.GetChildTransforms(gameObject);
		int length = allChilds.Length;
		if (m_DoNotLoop)
		{
			length--;
		}
		for (int i = 0; i < length; ++i)
		{
			Gizmos.DrawLine(allChilds[i].position, allChilds[(i + 1) % allChilds.Length].position);
		}
	}
}
