/*
 * Flying post-drag: sets the body to "Fly" and tweens the harpy to the target position.
 */
using UnityEngine;


public class HarpyPostDragPlacementModelParams : PlacementModelBaseParams { }
public class HarpyPostDragPlacementModel : LeviathanPostDragPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        m_Parent.Run<HarpyAnimator>(a => a.SetBodyAnimation("Fly"));

        // Uses a speed of 10 units per second. For example, 5 units takes 0.5 s, and with Dragon
        // params, as sent on snap, it takes 2 s.
        float duration = Vector2.Distance(GetTransform().position, m_Position) / 10f;
        if(m_Parameters is DragonPostDragPlacementModelParams)
            duration = duration * 4f;

        TweenAdaptive.Begin(GetTransform()).
            Position(m_Position, duration, m_Parent.GetComponent<DynamicPosition>()).Go();
    }
}
