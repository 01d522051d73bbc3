/*
 * Idle state after a mount or snap: on every tenth fixed frame it checks whether the ball has left
 * the playground and, if so, returns it.
 */
using UnityEngine;

public class PandoraBallIdleAfterMountPlacementModel : PlacementModelBase
{
    public override void Construct()
    {
        SetProcessing(true);
    }

    public override void Destruct()
    {
        SetProcessing(false);
    }

    public override void FixedUpdate()
    {
        if (AdvancedTime.Instance.GetFixedFrame() % 10 == 0) {
            if (PandoraBallDownPlacementModel.IsBallOutsidePlayground(GetTransform().position)) {
                PandoraBallDownPlacementModel.ReturnBall(true, m_Parent);
            }
        }
    }
}
