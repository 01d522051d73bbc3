/*
 * Flies a dragon toward the point its caller picks and reports back when it arrives. Construct
 * sets a random flight depth, fills the CallBaseParameters and lets the caller's FlyerStart set
 * Position, Center and ResolveDistance. Update eases toward Position with carried inertia and
 * calls ResolveCall once inside ResolveDistance. Only the caller's object id is saved, so a
 * restore rebuilds the caller and runs Construct again.
 */
using System;
using UnityEngine;
public class ColorDragonCenterAutoFlyPlacementModel : DragonIdleStandingPlacementModel
{
    protected CallBaseParameters m_CallParameters = new CallBaseParameters();
    protected float m_ExchangeDirectionTime;
    protected Vector3 m_Position;
    protected float m_Zet;
    protected float m_FlipTime;
    public override void Construct()
    {
        // Without parameters nothing starts; ApplyState supplies them and then calls Construct.
        if (m_Parameters != null)
        {
            if (ColorDragonLogic.Instance != null)
            {
                ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
            }
            base.Construct();
            LeviathanInertionAutoFlyPlacementModel.FlyScaleAndRotation(GetTransform());
            Transform parent = LeviathanInertionAutoFlyPlacementModel.StaticGetParent();
            GetTransform().parent = parent;
            m_Zet = UnityEngine.Random.Range(-25.0f, -30.0f);
            DynamicPosition pos = m_Parent.GetComponent<DynamicPosition>();
            m_Position = pos.GetGamePosition();
            m_Position.z = m_Zet;
            pos.SetGamePosition(m_Position);
            m_CallParameters.Model = m_Parent;
            // The hash is per instance, so each dragon's periodic work in FixedUpdate falls on its
            // own frames.
            m_CallParameters.Hash = GetHashCode();
            ((LeviathanInertionCallParameters)m_Parameters).m_Caller.FlyerStart(m_CallParameters);
            SetProcessing(true);
        }
    }
    public override void FixedUpdate()
    {
        ((LeviathanInertionCallParameters)m_Parameters).m_Caller.FlyerFixedUpdate(m_CallParameters);
        // With hash 5, frame 0 gives (5 + 2) % 7 == 0, so the body refresh runs on frames 0, 7 and
        // 14, while other dragons land on other frames.
        int hash = m_CallParameters.Hash + AdvancedTime.Instance.GetFixedFrame();
        if ((hash + 2) % 7 == 0)
        {
            this.RunChilds<PhysicsBody>(delegate(PhysicsBody b)
            {
                b.Refresh();
            });
        }
        if ((hash + 3) % 9 == 0)
        {
            LeviathanInertionAutoFlyPlacementModel.FastMoveIfOutside(ref m_Position, m_CallParameters.Position);
        }
    }
    public override void Update()
    {
        Vector3 pos = m_Position;
        float meters = Vector2.Distance(m_Position, m_CallParameters.Position);
        // The pull weakens inside 3 units. At 1.5 units ms1 is 0.5, so the pull is 0.3 units per
        // second.
        float ms1 = Mathf.Clamp(meters, 0.0f, 3.0f) / 3.0f;
        const float msff = 0.6f;
        var behaviour = (ColorDragonBehaviourModel)m_Parent;
        m_Position = Vector2.MoveTowards(m_Position, m_CallParameters.Position, msff * Time.deltaTime * ms1);
        // Vector2.MoveTowards drops z, so the flight depth is put back here.
        m_Position.z = m_Zet;
        m_Position += (Vector3)behaviour.GetVelocity();
        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(m_Position);
        Vector3 inertion = m_Position - pos;
        AutoFlipUpdate(inertion, meters);
        // The stored drift is 0.95 of the movement. Under a steady pull s per frame, v settles at
        // 0.95 (s + v), so the movement grows toward 20 s.
        inertion *= 0.95f;
        behaviour.SetVelocity(inertion);
        // Fly speed is 0 at a movement of up to 0.1 per frame, 0.5 at 0.2 and 1 from 0.3.
        float speed = Mathf.Clamp((inertion.magnitude - 0.1f) / 0.2f, 0.0f, 1.0f);
        this.Run<ColorDragonAnimator>(delegate(ColorDragonAnimator a)
        {
            a.SetFlySpeed(speed);
        });
        LeviathanInertionCallParameters robj = (LeviathanInertionCallParameters)m_Parameters;
        float xe = Mathf.Abs(m_Position.x - m_CallParameters.Position.x);
        float ye = Mathf.Abs(m_Position.y - m_CallParameters.Position.y);
        // ResolveCall fires on every frame the dragon stays inside this box.
        if (xe < m_CallParameters.ResolveDistance.x && ye < m_CallParameters.ResolveDistance.y)
        {
            robj.m_Caller.ResolveCall(m_Parent);
        }
    }
    protected void AutoFlipUpdate(Vector2 inertion, float distance)
    {
        m_FlipTime += Time.deltaTime;
        // Wants a flip when moving right. Within 2 units it wants a flip when Center lies to the
        // right.
        bool flip = inertion.x > 0.0f;
        m_ExchangeDirectionTime += Time.deltaTime;
        if (distance < 2.0f)
        {
            flip = m_CallParameters.Center.x > m_Position.x;
        }
        // A mismatch is acted on at most once per second. m_FlipTime only grows, so no flip
        // happens in the model's first second.
        if (m_ExchangeDirectionTime > 1.0f)
        {
            this.Run<ColorDragonFlipDragger>(delegate(ColorDragonFlipDragger ff)
            {
                if (ff.GetFlip() != flip)
                {
                    if (m_FlipTime > 1.0f)
                    {
                        ff.SetFlip(flip);
                    }
                    m_ExchangeDirectionTime = 0.0f;
                }
            });
        }
    }
    public override void RefreshActionAnimation()
    {
        base.RefreshActionAnimation();
        this.Run<CharacterAnimator>(delegate(CharacterAnimator a)
        {
            a.SetMainAnimation("Fly");
        });
    }
    public override void Destruct()
    {
        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }
        base.Destruct();
        SetProcessing(false);
    }
    public override string GetState()
    {
        LeviathanInertionCallParameters robj = (LeviathanInertionCallParameters)m_Parameters;
        return JsonUtility.ToJson(new LeviathenCenterAutoFlyMicroSaveData { Caller = robj.m_Caller.GetParentObject().GetId() });
    }
    public override void ApplyState(string state)
    {
        LeviathenCenterAutoFlyMicroSaveData dat = JsonUtility.FromJson<LeviathenCenterAutoFlyMicroSaveData>(state);
        // The saved id must resolve to an object with a ColorDragonCallBase child; the last one
        // found becomes the caller.
        ObjectBase call = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(dat.Caller);
        ColorDragonCallBase caller = null;
        call.RunChildsObjectScope<ColorDragonCallBase>(delegate(ColorDragonCallBase c)
        {
            caller = c;
        });
        m_Parameters = new LeviathanInertionCallParameters(caller);
        Construct();
    }
}
