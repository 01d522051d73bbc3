/*
 * Makes the idle worm bob by moving the curve's last point below its starting point on a sine
 * wave; InstantFinalization puts the point back exactly.
 */
using UnityEngine;

public class WormIdlePlacementModel : PlacementModelBase
{
    protected Vector3 m_StartPosition;
    protected float m_Time;
    protected BezierCurve m_Curve;

    public override void Construct()
    {
        m_Curve = GetTransform().parent.Find("Curve").GetComponent<BezierCurve>();

        m_StartPosition = m_Curve.GetLastStartingPoint();

        // Starting at 270 degrees makes sin equal -1, so the offset starts at 0 and the point does
        // not jump.
        m_Time = 270 * Mathf.Deg2Rad;

        SetProcessing(true);
    }

    public override void Update()
    {
        m_Time += 2 * Time.deltaTime;

        // The offset ranges from 0 to 0.4 downward; at 2 radians per second one bob takes about
        // 3.14 s.
        float s = 0.2f * (Mathf.Sin(m_Time) + 1f);

        m_Curve.SetLastPoint(new Vector3(0f, -s, 0f) + m_StartPosition);
    }

    public override void InstantFinalization()
    {
        m_Curve.SetLastPoint(m_StartPosition);
    }

    public override void Destruct()
    {
        base.Destruct();

        SetProcessing(false);
    }
}
