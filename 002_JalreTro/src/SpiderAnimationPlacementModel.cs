/*
 * Placement model that locks its parent under the "SpiderAnimation" session, then moves the
 * transform toward local zero at 4 units per second. InstantFinalization jumps straight to that
 * target.
 */
using UnityEngine;

public class SpiderAnimationPlacementModel : PlacementModelBase
{
    protected Vector3 m_Position;
    protected Vector3 m_LastPosition;
    protected float m_DownDistance;

    public override void Construct()
    {
        m_Parent.LockBySession("SpiderAnimation");

        m_Position = GetTransform().localPosition;
        
        m_LastPosition = Vector3.zero;
        
        SetProcessing(true);
    }
    
    public override void Update()
    {
        // Example: starting at (0, -3, 0), it reaches the origin after 0.75 seconds.
        m_Position = Vector3.MoveTowards(m_Position, m_LastPosition, 4 * Time.deltaTime);
        GetTransform().localPosition = m_Position;
    }

    public override void InstantFinalization()
    {
        GetTransform().localPosition = m_LastPosition;
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
    }
}
