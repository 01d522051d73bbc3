/*
 * Feeds the object's local position, scaled by its range, into Animator floats, in the editor as
 * well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PosDiff : MonoBehaviour
{
    [SerializeField]
    protected float m_RMul = 1.0f;
    [SerializeField]
    protected Animator m_Animator;
    [SerializeField]
    protected Vector2 m_Range;

    void Update()
    {
        // E.g. local x 0.5 with range x 2 and multiplier 1 gives PosX 0.25; the edge of the range
        // gives the multiplier itself.
        float diffX = transform.localPosition.x / m_Range.x * m_RMul;
        float diffY = transform.localPosition.y / m_Range.y * m_RMul;

        m_Animator.SetFloat("PosX", diffX);
        m_Animator.SetFloat("PosY", diffY);
    }

    void OnDrawGizmos()
    {
        // Draws the range as a rectangle centred on the parent's world position, so a parent is
        // required.
        Vector3 C = transform.parent.position;

        Gizmos.DrawLine(C + new Vector3(-m_Range.x, m_Range.y), C + new Vector3(m_Range.x, m_Range.y));
        Gizmos.DrawLine(C + new Vector3(-m_Range.x, -m_Range.y), C + new Vector3(m_Range.x, -m_Range.y));
        Gizmos.DrawLine(C + new Vector3(-m_Range.x, m_Range.y), C + new Vector3(-m_Range.x, -m_Range.y));
        Gizmos.DrawLine(C + new Vector3(m_Range.x, m_Range.y), C + new Vector3(m_Range.x, -m_Range.y));
    }
}
