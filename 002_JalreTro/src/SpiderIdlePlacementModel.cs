/*
 * The spider idles on its thread: every interval of the behaviour model it switches between
 * hanging the down distance below its anchor and climbing back to local zero, moving at 4 units
 * per second.
 */
using UnityEngine;

public class SpiderIdlePlacementModel : PlacementModelBase
{
    protected float m_Time;
    protected bool m_Down;

    public override void Construct()
    {
        SetProcessing(true);
    }

    public override void Update()
    {
        SpiderDynamicBehaviourModel spider = (SpiderDynamicBehaviourModel)m_Parent;
        m_Time += Time.deltaTime;
        if (m_Time >= spider.GetInterval())
        {
            m_Time = 0;
            m_Down = !m_Down;
        }
        Transform t = GetTransform();
        t.localPosition = Vector3.MoveTowards(t.localPosition, GetTarget(), 4 * Time.deltaTime);
    }

    public override void InstantFinalization()
    {
        GetTransform().localPosition = GetTarget();
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
    }

    protected Vector3 GetTarget()
    {
        return m_Down ? new Vector3(0, -((SpiderDynamicBehaviourModel)m_Parent).GetDownDistance(), 0) : Vector3.zero;
    }
}
