/*
 * Ground idle behind "IdleGround" and "IdleGroundIdle" that counts the dragon as standing while it
 * is active. Right after base construction it plays the central decision's idle-without-flight
 * clip.
 */
using UnityEngine;
public class ColorDragonGroundIdlePlacementModel : CharacterIdleStandingPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterStanding(m_Parent);
        }
        RefreshActionAnimation();
    }
    public override void Destruct()
    {
        base.Destruct();
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterStanding(m_Parent);
        }
    }
    public override void RefreshActionAnimation()
    {
        // The clip is read from the BehaviourDecisionBase on this transform on every refresh.
        string s = GetTransform().GetComponent<BehaviourDecisionBase>().Get<DragonCentralBehaviourDecisionType>().GetAnimationForIdleNoFly();
        this.Run<CharacterAnimator>(delegate(CharacterAnimator a)
        {
            a.SetMainAnimation(s);
        });
    }
}
