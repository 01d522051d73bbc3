/*
 * Turns the neck's position into animator parameters and aligns the head piece.
 * SetPositionOnUpdate moves this transform, divides its local position by m_Range into PosX and
 * PosY, and fades animator layer 1 out when x is positive and in otherwise. Rebuild is called by
 * SnakeDragonLine after the curve is drawn. It rotates m_PassTransform along the line from the
 * head-back to the rotator, mirrors it on the right side, and moves it here.
 */
using UnityEngine;

public class SnakeDragonNeckPosition : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Vector2 m_Range;

    [SerializeField]
    protected Animator m_Animator;

    [SerializeField]
    protected Transform m_HeadBackTransform;

    [SerializeField]
    protected Transform m_RotatorTransform;

    [SerializeField]
    protected Transform m_PassTransform;

    protected float m_LayerWeight = 1;
    protected float m_LayerWeightDirection;

    protected Vector3 m_LastPosition;
    protected Vector3 m_LastRotation;
    protected Vector3 m_LastRotation2;

    //-------------------------------------
    public void SetPositionOnUpdate(Vector3 position)
    {
        transform.position = position;

        Vector3 localPos = transform.localPosition;

        // Normalised to about −1..1 inside the range; for example, a range x of 2 and a local x of
        // 1 give 0.5.
        float dx = localPos.x / m_Range.x;

        m_Animator.SetFloat("PosX", dx);
        m_Animator.SetFloat("PosY", localPos.y / m_Range.y);

        m_LayerWeightDirection = dx > 0 ? -1 : 1;
        // The weight moves at 3 per second and is clamped to 0..1, so a full fade takes about a
        // third of a second.
        m_LayerWeight = Mathf.Clamp(m_LayerWeight + m_LayerWeightDirection *3 * Time.deltaTime, 0, 1);

        m_Animator.SetLayerWeight(1, m_LayerWeight);
    }

    //-------------------------------------
    public void Rebuild()
    {
        float dx = transform.localPosition.x / m_Range.x;

        Vector2 bb = m_HeadBackTransform.localPosition;
        Vector2 rp = m_RotatorTransform.localPosition;

        float a = Geometry.Angle(rp - bb);
        // The z rotation is 180 minus the direction angle from the head-back to the rotator. The x
        // scale flips to −1 when the neck is right of center, matching the layer switch above.
        m_PassTransform.localEulerAngles = new Vector3(0, 0, 180 - a);

        m_PassTransform.localScale = new Vector3(dx > 0 ? -1 : 1, 1, 1);
        m_PassTransform.position = transform.position;
    }

    //-------------------------------------
    private void OnDrawGizmos()
    {
        // Outlines the ±m_Range box around the parent in the editor.
        Vector3 i = transform.parent.position;
        Gizmos.DrawLine(i + new Vector3(-m_Range.x, m_Range.y), i + new Vector3(m_Range.x, m_Range.y));
        Gizmos.DrawLine(i + new Vector3(-m_Range.x, -m_Range.y), i + new Vector3(m_Range.x, -m_Range.y));
        Gizmos.DrawLine(i + new Vector3(-m_Range.x, m_Range.y), i + new Vector3(-m_Range.x, -m_Range.y));
        Gizmos.DrawLine(i + new Vector3(m_Range.x, m_Range.y), i + new Vector3(m_Range.x, -m_Range.y));
    }
}
