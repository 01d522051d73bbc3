/*
 * Behaviour model of the ball. It maps placement-model names to the classes that run each phase,
 * and gives those models the spin transform, the collision body, the fly look and the catch
 * decision.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class PandoraBallBehaviourModel : LeviathanInertionBehaviourModel
{
    [SerializeField] protected Transform m_Rot;
    [SerializeField] protected PhysicsBody m_BallPhysicsBody;
    [SerializeField] protected Transform m_Wings;
    [SerializeField] protected Animation m_FlyAnimation;
    [SerializeField] protected string m_IdleName, m_FlyName;

    protected int m_CatchCount;

    public PandoraBallBehaviourModel()
    {
        Add("InputDown", typeof(PandoraBallDragPlacementModel));
        // A release after dragging and a gravity start both run the flight model.
        Add("PostDrag", typeof(PandoraBallFlyPlacementModel));
        Add("Gravity", typeof(PandoraBallFlyPlacementModel));
        Add("Down", typeof(PandoraBallDownPlacementModel));
        Add("IdleGround", typeof(PandoraBallIdleGroundPlacementModel));
        Add("UnMountForced", typeof(StandardForcedUnmountPlacementModel));
        Add("IdleAfterMount", typeof(PandoraBallIdleAfterMountPlacementModel));
        // Mount and snap endings share one idle model, which watches for the ball leaving the
        // playground.
        Add("IdleAfterSnap", typeof(PandoraBallIdleAfterMountPlacementModel));
        Add("AutoFly", typeof(PandoraBallAutoFlyPlacementModel));
        Add("Exit", typeof(PandoraBallExitPlacementModel));
    }

    public Transform GetBallRotationTransform()
    {
        return m_Rot;
    }

    public PhysicsBody GetBallCollisionPhysicsBody()
    {
        return m_BallPhysicsBody;
    }

    public override void SetFlyMode(bool f)
    {
        m_Wings.gameObject.SetActive(f);
        // Wings show only in fly mode, and the animation blends over 0.3 s.
        m_FlyAnimation.CrossFade(f ? m_FlyName : m_IdleName, 0.3f);
    }

    /// <summary>
    /// Always false for this ball.
    /// </summary>
    public override bool MustFly()
    {
        return false;
    }

    public void ReturnBall()
    {
        PandoraBallDownPlacementModel.ReturnBall(true, this);
    }

    /// <summary>
    /// A catch happens with a 75% chance, but never more than twice in a row. Integer
    /// Random.Range(2, 3) always returns 2, so a third success in a row becomes a miss, and any
    /// miss resets the count.
    /// </summary>
    public bool MustCatch()
    {
        bool b = Random.Range(0, 1000) < 750;
        if (b) {
            m_CatchCount++;
            if (m_CatchCount > Random.Range(2, 3)) {
                b = false;
            } 
        }
        if (!b) {
            m_CatchCount = 0;
        }
        return b;
    }

    public void EnableClick(bool e)
    {
        RunChilds<PhysicsBody>(
            b => {
                if (b.GetBodyType() == PhysicsBodyType.Click) {
                    // Only Click bodies are toggled, with the ball's hash as the key of the
                    // request.
                    b.EnableBy(e, GetHashCode().ToString());
                }
            }
        );
    }
}
