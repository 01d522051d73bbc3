/*
 * Makes a dragon leap at a flying ball and catch it. The params object names the ball, and
 * Construct records the dragon's game position. Each Update moves the dragon so its hands close on
 * a point above the ball. The chase ends when the ball is caught or leaves its flying model, and
 * either ending tweens the dragon back to the recorded spot and then creates "Stand".
 */
using UnityEngine;
public class LeviathanInertionCatchPlacementModelParams : PlacementModelBaseParams
{
    public DynamicObject m_Object;
    public LeviathanInertionCatchPlacementModelParams(DynamicObject obj)
    {
        m_Object = obj;
    }
}
public class UniversalCatchPlacementModel : PlacementModelBase
{
    /// <summary>
    /// Start position, restored by the return tween, InstantFinalization and Destruct.
    /// </summary>
    protected Vector3 m_GamePosition;
    /// <summary>
    /// Set once the return starts, so Update stops steering and cannot catch or give up twice.
    /// </summary>
    protected bool m_Returning;
    public override void Construct()
    {
        DynamicPosition dp = m_Parent.GetComponent<DynamicPosition>();
        m_GamePosition = dp.GetGamePosition();
        SetProcessing(true);
        LeviathanInertionAutoFlyPlacementModel.FlyScaleAndRotation(GetTransform());
    }
    protected Vector3 GetHandsPosition()
    {
        Vector3 hands = GetHands().transform.position;
        // Both points use game-space depth, so the z part of each step also carries the dragon
        // toward the ball's depth.
        hands.z = m_Parent.GetComponent<DynamicPosition>().GetGamePosition().z;
        return hands;
    }
    protected Vector3 GetObjectPosition()
    {
        LeviathanInertionCatchPlacementModelParams prm = (LeviathanInertionCatchPlacementModelParams)m_Parameters;
        ObjectBottom bottom = prm.m_Object.GetComponent<ObjectBottom>();
        // Aims 0.4 above the ball's drawn height, measured from its ground offset.
        Vector3 centerUp = bottom.GetOffset(ObjectBottomType.Ground) + new Vector3(0.0f, bottom.GetDrawnHeight() + 0.4f, 0.0f);
        Vector3 hands = prm.m_Object.transform.position + centerUp;
        hands.z = prm.m_Object.GetComponent<DynamicPosition>().GetGamePosition().z;
        return hands;
    }
    public override void Update()
    {
        if (m_Returning)
        {
            return;
        }
        LeviathanInertionCatchPlacementModelParams prm = (LeviathanInertionCatchPlacementModelParams)m_Parameters;
        // Once the ball is no longer in PandoraBallFlyPlacementModel, the chase ends with a mad
        // face and a return.
        if (!(prm.m_Object.GetComponent<BehaviourModelBase>().GetCurModel() is PandoraBallFlyPlacementModel))
        {
            m_Parent.Run<CharacterEmotions>(delegate(CharacterEmotions e)
            {
                e.PlayExpressionDelayed(ExpressionType.Mad, 0.5f, false, false);
            });
            ReturnToPlace();
            return;
        }
        Vector3 hands = GetHandsPosition();
        Vector3 target = GetObjectPosition();
        // Distance counts only x and y. Within 0.85 the ball is mounted in the hands, its own
        // model is finalized at once and the dragon's animation is refreshed.
        if (Vector2.Distance(hands, target) < 0.85f)
        {
            m_Parent.Run<CharacterEmotions>(delegate(CharacterEmotions e)
            {
                e.PlayExpressionDelayed(ExpressionType.Laugh, 0.5f, false, false);
            });
            prm.m_Object.Run<BehaviourModelBase>(delegate(BehaviourModelBase b)
            {
                GetHands().Mount(prm.m_Object.GetComponent<BodyMount>());
                b.InstantFinalization();
                RefreshActionAnimation();
            });
            SoundManager.Instance.CreateAudio(PandoraSounds.BallBounce, 0.0f, false, m_Parent.transform);
            ReturnToPlace();
            return;
        }
        Vector3 delta = target - hands;
        Vector3 deltaNorm = (target - hands).normalized;
        // Steps at 90 units per second, cut to the remaining gap so it never overshoots. In a 0.02
        // s frame the step is 1.8, so a 1.0 gap closes in that frame.
        deltaNorm = 90.0f * deltaNorm * Time.deltaTime;
        if (deltaNorm.magnitude > delta.magnitude)
        {
            deltaNorm = delta;
        }
        DynamicPosition dp = m_Parent.GetComponent<DynamicPosition>();
        Vector3 gp = dp.GetGamePosition();
        // Moving the whole dragon by the hands-to-ball offset brings the hands onto the target.
        gp += deltaNorm;
        dp.SetGamePosition(gp);
    }
    protected void ReturnToPlace()
    {
        m_Returning = true;
        DynamicPosition dp = m_Parent.GetComponent<DynamicPosition>();
        // 0.4 s tween back to the start; FinishJump runs when it ends.
        TweenAdaptive.Begin(GetTransform()).Stop().Position(m_GamePosition, 0.4f, dp).FinishMethod(FinishJump).Go();
    }
    protected void FinishJump()
    {
        m_Parent.CreatePlacementModel("Stand");
    }
    /// <summary>
    /// Skips the chase: mounts the ball at once unless the hands already hold something, snaps back
    /// to the start and finalizes a new "Stand" model.
    /// </summary>
    public override void InstantFinalization()
    {
        LeviathanInertionCatchPlacementModelParams prm = (LeviathanInertionCatchPlacementModelParams)m_Parameters;
        if (GetHands().GetMounted() == null)
        {
            prm.m_Object.Run<BehaviourModelBase>(delegate(BehaviourModelBase b)
            {
                GetHands().FastMount(prm.m_Object.GetComponent<BodyMount>());
            });
        }
        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(m_GamePosition);
        m_Parent.CreatePlacementModel("Stand").InstantFinalization();
    }
    public override void Destruct()
    {
        base.Destruct();
        // Restores the start position after base teardown, so an ended catch does not leave the
        // dragon mid-leap.
        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(m_GamePosition);
        SetProcessing(false);
    }
    public CharacterTriggerBody GetHands()
    {
        CharacterTriggerBody ret = null;
        // ret keeps the last CharacterTriggerBody the delegate receives and stays null if there is
        // none.
        m_Parent.RunChildsObjectScope<CharacterTriggerBody>(delegate(CharacterTriggerBody tb)
        {
            ret = tb;
        });
        return ret;
    }
    public override void RefreshActionAnimation()
    {
        this.Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase d)
        {
            // Plays the central decision's drag clip.
            string clip = d.Get<CentralBehaviourDecisionTypeBase>().GetAnimationForDrag();
            this.Run<CharacterAnimator>(delegate(CharacterAnimator c)
            {
                c.SetMainAnimation(clip);
            });
        });
    }
}
