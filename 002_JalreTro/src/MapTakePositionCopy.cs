/*
 * Copies another transform's world position every frame, also in the editor, and optionally zeroes
 * the resulting local z so the object stays on its parent's plane.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapTakePositionCopy : MonoBehaviour
{
	[SerializeField]
	protected Transform m_Transform;

	[SerializeField]
	protected bool m_LocalZetZero = true;

	protected void Update()
	{
		base.transform.position = m_Transform.position;
		if (m_LocalZetZero)
		{
			base.transform.localPosition = GameObjectHelper.SetZ(base.transform.localPosition, 0f);
		}
	}
}
