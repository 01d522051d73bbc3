/*
 * Decides, when this placement model is built, whether the parent creature should fly. AirFlyTest
 * measures how far gravity would drop the object and writes the result into the parent's air-fly
 * decision. If the parent must fly, Construct swaps in a gravity placement model instead of
 * finishing its own construction.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class LeviathanInertionPostDragCalcFlyPlacementModel : StandardGravityPlacementModel
{
    public override void Construct()
    {
        AirFlyTest();
        if (((LeviathanInertionBehaviourModel)m_Parent).MustFly())
        {
            m_Parent.CreatePlacementModel("Gravity", string.Empty, null);
            return;
        }
        base.Construct();
    }

    protected void AirFlyTest()
    {
        DynamicObject component = GetTransform().GetComponent<DynamicObject>();
        GravityManager.GravityFinalPosition gravityFallPosition = GravityManager.Instance.GetGravityFallPosition(this, component.GetMask());
        Vector3 startPosition = GravityManager.Instance.GetStartPosition(this, false, ObjectBottomType.Ground);
        // Defaults to 1 so that a missing fall collider counts as a drop above 0.1 and turns fly
        // on.
        float num = 1f;
        if (gravityFallPosition.Collider != null)
        {
            num = Vector2.Distance(startPosition, gravityFallPosition.ColliderPosition);
        }
        bool fly = num > 0.1f;
        // For a drop of 0.1 or less, such as 0.05, the snapped-fly decision decides instead.
        if (!fly)
        {
            Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase d)
            {
                fly = d.Get<SnapedFlyDecisionType>().IsOn();
            });
        }
        m_Parent.Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase b)
        {
            b.Get<AirFlyDecisionType>().SetOn(fly);
        });
    }
}
