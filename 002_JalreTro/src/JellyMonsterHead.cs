/*
 * Each LateUpdate, after other updates have moved the reference points, the head is placed by
 * blending the x of two points measured in m_Root's space. Its y is taken from m_LineRoot and its
 * z is kept.
 */
using UnityEngine;

/// <summary>
/// Голова джелли монстра - x смешивается между двумя точками, y берётся с линии
/// </summary>
public class JellyMonsterHead : AdvancedMonoBehaviour
{
	[SerializeField] protected float m_Pow = 1f;

	/// <summary>
	/// указатель на root-объект - относительно него вычисляется позиция
	/// </summary>
	[SerializeField] protected Transform m_Root;
	[SerializeField] protected Transform m_2;
	[SerializeField] protected Transform m_3;
	[SerializeField] protected Transform m_LineRoot;
	
	[SerializeField] protected float m_Func;
	[SerializeField] protected float m_Direction;
	
	protected void LateUpdate()
	{
		Vector3 pos = m_Root.InverseTransformPoint(m_2.position);
		Vector3 pos2 = m_Root.InverseTransformPoint(m_3.position);
		Vector3 posLocalLine = m_Root.InverseTransformPoint(m_LineRoot.position);
		Vector3 oldLocal = transform.localPosition;
		float dist1 = pos.x;
		float dist2 = pos2.x;
		// Example: m_Func 0.25, dist1 4 and dist2 8 give 0.25·4 + 0.75·8 = 7, and an m_Direction
		// of -1 turns that into -7.
		float newLocalX = m_Direction * (m_Func * dist1 + (1 - m_Func) * dist2);
		oldLocal.x = newLocalX;
		oldLocal.y = posLocalLine.y;

		transform.localPosition = oldLocal;
	}
}
