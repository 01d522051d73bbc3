/*
 * Holds the serialized footprint of a draggable object (center offset, width and heights) and
 * answers queries per ObjectBottomType; subclasses override GetOffset and GetWidth to vary the
 * non-Body answer.
 */
using UnityEngine;

public class ObjectBottom : AdvancedMonoBehaviour 
{
    [SerializeField]
    protected Vector3 m_Center;
    [SerializeField]
    protected float m_Width = 0.5f;
    [SerializeField]
    protected float m_LeviathanHeight;
    [SerializeField]
    protected float m_DrawnHeight;
    [SerializeField]
    protected Vector2 m_DragBottomDisplacement;

    public float GetDrawnHeight()
    {
        return m_DrawnHeight;
    }

    public virtual Vector3 GetOffset(ObjectBottomType t)
    {
        Vector3 result = m_Center;
        // The center is stored unflipped and mirrored on read. If Run supplies a FlipObjectDragger
        // that reports a flip, (0.3, 0.1, 0) comes back as (-0.3, 0.1, 0).
        Run((FlipObjectDragger f) =>
        {
            if (f.GetFlip())
            {
                result.x = -result.x;
            }
        });
        return result;
    }

    public virtual void SetOffset(Vector3 o)
    {
        m_Center = o;
    }

    public virtual float GetWidth(ObjectBottomType t)
    {
        return m_Width;
    }

    public virtual float GetLeviathanHeight()
    {
        return m_LeviathanHeight;
    }

    public virtual Vector3 GetDragBottomDisplacement()
    {
        return m_DragBottomDisplacement;
    }

    public void SetCenter(Vector3 c)
    {
        m_Center = c;
    }
}
