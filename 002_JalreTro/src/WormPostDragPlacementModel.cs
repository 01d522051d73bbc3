/*
 * After release, eases the curve end back to its starting point and then starts IdleGround on the
 * parent.
 */
using UnityEngine;

public class WormPostDragPlacementModel : PlacementModelBase
{
    protected BezierCurve m_Curve;
    protected Vector3 m_MovePosition;

    public override void Construct()
    {
        m_Curve = GetTransform().parent.Find("Curve").GetComponent<BezierCurve>();

        m_MovePosition = m_Curve.GetLastStartingPoint();

        SetProcessing(true);
    }
    public override void Update()
    {
        float mag = Vector2.Distance(m_MovePosition, m_Curve.GetPoint(1));

        if(mag <= 0.01f)
        {
            InstantFinalization();

            return;
        }

        // The step is proportional to the remaining distance, so motion slows near the target: 1
        // unit away at 60 fps moves about 0.033 per frame, and within 0.01 the end snaps and
        // finishes.
        float step = mag * Time.deltaTime * 2f;

        m_Curve.SetLastPoint(Vector3.MoveTowards(m_Curve.GetPoint(1), m_MovePosition, step));
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        
        // Refreshes every child PhysicsBody on each physics step while the curve moves.
        RunChilds((PhysicsBody b) =>
        {
            b.Refresh();
        });
    }

    public override void InstantFinalization()
    {
        m_Curve.SetLastPoint(m_MovePosition);

        m_Parent.CreatePlacementModel("IdleGround", string.Empty);
    }

    public override void Destruct()
    {
        base.Destruct();

        SetProcessing(false);
    }
}
