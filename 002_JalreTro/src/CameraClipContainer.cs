/*
 * Shows or hides the CameraClipEntity children gathered at Init by whether their rectangles
 * overlap the world box between two corner transforms. Refresh reuses the rectangle cached by
 * CalcRect, so new corners must go through SetTransforms. Passing the same transform as both
 * corners hides every entity, since the check compares the transforms themselves, not their
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraClipContainer : InteractableObject
{
    [SerializeField] protected Transform m_LeftBottom;
    [SerializeField] protected Transform m_RightTop;

    protected List<CameraClipEntity> m_Entities = new List<CameraClipEntity>();
    protected Rect m_Rect;

    public void SetTransforms(Transform l, Transform r)
    {
        m_LeftBottom = l;
        m_RightTop = r;

        CalcRect();
        Refresh();
    }

    protected override void Init()
    {
        base.Init();

        m_Entities.AddRange(GetComponentsInChildren<CameraClipEntity>());

        CalcRect();
        Refresh();
    }

    protected void CalcRect()
    {
        Vector3 v = m_RightTop.position - m_LeftBottom.position;
        m_Rect = new Rect(m_LeftBottom.position, v);
    }

    public void Refresh() 
    {
        bool all = m_LeftBottom != m_RightTop;
        foreach (CameraClipEntity e in m_Entities)
        {
            bool value = all && m_Rect.Overlaps(e.GetRect());
            e.SetEnabled(value);
        }
    }

    public override void PostLoad()
    {
        Refresh();
    }
}
