/*
 * Maps the input states to the worm placement models and enters IdleGround after load. It also
 * keeps the load-time z, which dragging uses for the curve end.
 */
using UnityEngine;

public class WormDynamicBehaviourModel : StandardStaticBehaviourModel
{
    [SerializeField]
    protected BezierCurve m_Curve;

    [SerializeField]
    protected Transform m_Min, m_Max;

    [SerializeField]
    protected WarmObjectInstantiator m_Instantiator;

    protected float m_Zet;

    public WormDynamicBehaviourModel() : base()
    {
        Add("InputDown", typeof(WormDragPlacementModel));
        Add("PostDrag", typeof(WormPostDragPlacementModel));
        Add("IdleGround", typeof(WormIdlePlacementModel));
    }

    public override void PostLoad()
    {
        m_Zet = transform.position.z;

        CreatePlacementModel("IdleGround", string.Empty);
    }

    public float GetZet()
    {
        return m_Zet;
    }

    /// <summary>
    /// Clamps only x and y to the rectangle spanned by m_Min and m_Max; z passes through unchanged.
    /// </summary>
    public Vector3 LimitBox(Vector3 p)
    {
        Vector3 min = m_Min.position;
        Vector3 max = m_Max.position;

        p.x = Mathf.Clamp(p.x, min.x, max.x);
        p.y = Mathf.Clamp(p.y, min.y, max.y);

        return p;
    }

    public override void PreSave()
    {
        // The instantiator's pending object is destroyed before the base save runs.
        m_Instantiator.DestroyPendingObject();

        base.PreSave();
    }
}
