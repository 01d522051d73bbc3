/*
 * Moves the eye toward the dragged object chosen by m_PriorityIndex, and adds a small circular
 * wobble around m_Center. Each frame it also writes that object's world position into its own
 * localScale. PandoraBigEyeController reads the localScale as the point to look at while this
 * transform is active. When nothing is being dragged, the offset shrinks back toward the centre
 * and localScale is set to a far-left point.
 */
using UnityEngine;
using System.Collections.Generic;

public class PandoraBigEyeAuto : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_Center;
    [SerializeField]
    protected float m_Distance;
    [SerializeField]
    protected float m_NormalDistance;
    [SerializeField]
    protected int m_PriorityIndex;

    /// <summary>
    /// Unit vector that turns 90 degrees per second and is scaled by m_NormalDistance to make the
    /// wobble; its starting angle is random.
    /// </summary>
    protected Vector2 m_CurNormal;
    protected Vector3 m_Difrection;

    public override void Start()
    {
        base.Start();

        m_CurNormal = new Vector2(1, 0);
        m_CurNormal = Geometry.Rotate(m_CurNormal, Random.Range(0f, 360f));
    }

    private void Update()
    {
        m_CurNormal = Geometry.Rotate(m_CurNormal, 90 * Time.deltaTime);
        // Re-normalizing after each rotation keeps small rounding errors from changing the wobble
        // radius over time.
        m_CurNormal.Normalize();

        Dictionary<string, StandardDraggingPlacementModel> elements = RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().GetObjects();
        if (elements.Count > 0)
        {
            // Clamping keeps the index in range when fewer objects are registered; for example, a
            // priority of 3 with 2 objects picks index 1.
            int index = Mathf.Clamp(m_PriorityIndex, 0, elements.Count - 1);
            Vector3 prevDifrection = m_Difrection;

            Vector3 pos = RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().GetObjectsArrayCopy()[index].GetTransform().position;
            Vector2 v = ((Vector2)(pos - m_Center.position)).normalized;
            m_Difrection = m_Distance * new Vector3(v.x, v.y);
            // Moves only 8% of the way to the new offset each frame. With m_Distance 2 and a
            // target to the right, a zero offset becomes (0.16,0,0) after one frame.
            m_Difrection = 0.08f * m_Difrection + 0.92f * prevDifrection;
            transform.localScale = pos;
        }
        else
        {
            // Shrinks the offset by 10% per frame, so the eye drifts back to m_Center.
            m_Difrection *= 0.9f;
            transform.localScale = new Vector3(-1000, 0, 0);
        }

        Vector3 position = m_Center.position + m_Difrection + m_NormalDistance * (Vector3)m_CurNormal;
        transform.position = position;
    }
}
