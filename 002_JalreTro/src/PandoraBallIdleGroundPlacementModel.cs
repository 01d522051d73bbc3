/*
 * Ground idle state that returns the ball once it has lain still for two seconds.
 */
using UnityEngine;

public class PandoraBallIdleGroundPlacementModel : StandardIdlePlacementModel
{
    protected float m_Time = 2f;

    public override void Construct()
    {
        base.Construct();
        SetProcessing(true);
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
    }

    public override void FixedUpdate()
    {
        m_Time -= Time.fixedDeltaTime;
        if (m_Time <= 0f) {
            PandoraBallDownPlacementModel.ReturnBall(true, m_Parent);
            // Pushes the timer out of reach, so the return fires only once.
            m_Time = float.MaxValue;
        }
    }
}
