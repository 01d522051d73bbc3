/*
 * Coasts a thrown creature on its inertia until it dies out, then switches to Idle. Construct
 * takes the inertia from the behaviour model. Each Update moves by it, lets GravityManager settle
 * the position, damps it and tweens there. The state finishes only after the inertia has died and
 * the tweens have ended.
 */
using UnityEngine;

public class LeviathanInertionGravityPlacementModel : LeviathanPostDragPlacementModel
{
    protected bool m_F1;
    protected bool m_F2;

    protected Vector2 m_Inertion;

    public override void Construct()
    {
        base.Construct();

        SetProcessing(true);

        // Registered under the hash string; Destruct unregisters the same key.
        FrameManager.Instance.Register(GetHashCode().ToString());

        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(true);

        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
        }

        var cm = (LeviathanInertionBehaviourModel)m_Parent;

        m_Inertion = cm.GetInertionVector();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Physics bodies refresh only while the object still moves.
        if (m_Inertion.magnitude > 0.0001f)
        {
            this.RunChilds<PhysicsBody>((c) =>
                {
                    c.Refresh();
                });
        }
    }

    public override void Update()
    {
        float m = m_Inertion.magnitude;

        // Caps the step at 0.5 units per frame, so (0.6, 0.8) becomes (0.3, 0.4).
        if (m > 0.5f)
        {
            m_Inertion = (m_Inertion / m) * 0.5f;
        }

        if (m <= 0.0001f)
        {
            SecFinished();

            return;
        }

        var dp = m_Parent.GetComponent<DynamicPosition>();

        m_Position = dp.GetGamePosition();

        m_Position += (Vector3)m_Inertion;

        dp.SetGamePosition(m_Position);

        var dm = GetTransform().GetComponent<DynamicObject>();
        var p = GravityManager.Instance.GetLeviathationPosition(this, dm.GetMask());

        m_Position = p.Position;

        // Loses 2.5 times the frame time each frame, about 4% at 60 frames per second.
        m_Inertion *= (1.0f - Time.deltaTime * 2.5f);

        ((LeviathanInertionBehaviourModel)m_Parent).SetInertionVector(m_Inertion);

        // Tween duration at 10 units per second.
        float duration = Vector2.Distance(GetTransform().position, m_Position) / 10.0f;

        TweenAdaptive.Begin(GetTransform()).
            Position(m_Position, duration, dp). 
            Go();
    }

    protected void SecFinished()
    {
        m_F1 = true;
        MustFinish();
    }

    protected override void AllTweensFinished()
    {
        m_F2 = true;
        MustFinish();
    }

    protected void MustFinish()
    {
        // Both flags are needed, in either order: m_F1 is set when the inertia dies and m_F2 when
        // the tweens end.
        if (m_F1 && m_F2)
        {
            base.AllTweensFinished();
        }
    }

    protected override void Finalization()
    {
        this.RunChilds<PhysicsBody>((c) =>
        {
            c.Refresh();
        });

        m_Parent.CreatePlacementModel("Idle", string.Empty);
    }

    public override void Destruct()
    {
        base.Destruct();

        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }

        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(false);

        SetProcessing(false);

        FrameManager.Instance.Unregister(GetHashCode().ToString());
    }
}
