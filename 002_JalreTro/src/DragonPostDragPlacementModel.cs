/*
 * Flying post-drag of a dragon ("PostDragFly"): it plays "Fly" and floats to the levitation
 * position, four times slower with DragonPostDragPlacementModelParams, then hovers in
 * "IdleGroundFly".
 */
using UnityEngine;

public class DragonPostDragPlacementModel : LeviathanPostDragPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        Run<CharacterAnimator>(a => a.SetMainAnimation("Fly"));

        if (m_Parameters is DragonPostDragPlacementModelParams)
        {
            float duration = Vector2.Distance(GetTransform().position, m_Position) / 10f * 4f;
            TweenAdaptive.Begin(GetTransform()).Position(m_Position, duration, m_Parent.GetComponent<DynamicPosition>()).Go();
        }
    }

    protected override void Finalization()
    {
        RunChilds<PhysicsBody>(b => b.Refresh());
        m_Parent.CreatePlacementModel("IdleGroundFly", string.Empty, null);
    }
}
