/*
 * Flies an inertia-driven creature toward a point supplied by a ColorDragonCallBase caller,
 * keeping its drift after a throw. It saves the caller's id so the flight can resume after
 * loading. Construct registers the flight, reparents the object and starts the caller. Each fixed
 * step hands the caller the shared CallBaseParameters. Update steers toward its Position, adds the
 * inertia kept by LeviathanInertionBehaviourModel, sets the facing, and asks the caller to resolve
 * once the flyer is inside ResolveDistance.
 */
using UnityEngine;

public class LeviathenCenterAutoFlyMicroSaveData : StateMicroSaveData
{
    /// <summary>
    /// Id of the caller's parent object, looked up again in ApplyState.
    /// </summary>
    public string Caller;
}

public class LeviathanInertionCallParameters : PlacementModelBaseParams
{
    public ColorDragonCallBase m_Caller;

    public LeviathanInertionCallParameters(ColorDragonCallBase caller)
    {
        m_Caller = caller;
    }
}

public class LeviathanInertionAutoFlyPlacementModel : StandardIdlePlacementModel
{
    protected float m_ExchangeDirectionTime;
    protected Vector3 m_Position;
    /// <summary>
    /// Random depth fixed for each flight and reapplied every frame.
    /// </summary>
    protected float m_Zet;
    protected float m_FlipTime;

    protected CallBaseParameters m_CallParameters = new CallBaseParameters();

    /// <summary>
    /// Jumps a far off-screen flyer toward the view, along x only. For example, with the camera at
    /// x 0 and a half-width of 10, the edges sit at ±13; a flyer at 20 heading to 0 moves to 13,
    /// while one whose destination is nearer than that edge stays put.
    /// </summary>
    public static void FastMoveIfOutside(ref Vector3 m_Position, Vector3 destinationPosition)
    {
        if (CameraControll.Instance != null)
        {
            Camera c = CameraControll.Instance.GetCamera();

            Vector2 oPos = (Vector2)c.transform.position;
            // Half the visible width: the orthographic half-height times the aspect.
            float oAsp = CameraControll.Instance.GetAspectRation() * c.orthographicSize;

            Vector2 oLeft = oPos - new Vector2(oAsp + 3.0f, 0.0f);
            Vector2 oRight = oPos + new Vector2(oAsp + 3.0f, 0.0f);

            if (m_Position.x < oLeft.x || m_Position.x > oRight.x)
            {
                float dx = destinationPosition.x - m_Position.x;

                if (dx < 0.0f)
                {
                    float rTarget = Mathf.Abs(m_Position.x - oRight.x);

                    if(Mathf.Abs(dx) > rTarget)
                    {
                        m_Position = m_Position + new Vector3(-rTarget, 0, 0);   
                    }                    
                }
                else
                {
                    float lTarget = Mathf.Abs(m_Position.x - oLeft.x);

                    if(Mathf.Abs(dx) > lTarget)
                    {
                        m_Position = m_Position + new Vector3(lTarget, 0, 0); 
                    }
                }
            }            
        }
    }

    public static Transform StaticGetParent()
    {
        // Parent for flying objects; null puts the object at the scene root.
        var c = Object.FindObjectOfType<PandoraBallDynamicObjectsMarker>();

        if (c != null)
        {
            return c.transform;
        }

        return null;
    }

    public static void FlyScaleAndRotation(Transform t)
    {
        var d = t.GetComponent<DynamicObject>();

        TweenAdaptive.Begin(t).
            LocalScale(Vector3.one, 0.3f, true).
            LocalRotation(d.GetIdleRotation(), 0.3f).
            Go();
    }

    public override void Construct()
    {
        // Without parameters nothing is set up; ApplyState builds them first and then calls
        // Construct.
        if (m_Parameters != null)
        {
            if (ColorDragonLogic.Instance != null)
            {
                ColorDragonLogic.Instance.RegisterAutoFly(m_Parent);
            }

            base.Construct();

            FlyScaleAndRotation(GetTransform());

            var p = StaticGetParent();
            var t = GetTransform();

            t.parent = p;

            m_Zet = Random.Range(-25.0f, -30.0f);

            var dp = m_Parent.GetComponent<DynamicPosition>();

            m_Position = dp.GetGamePosition();
            m_Position.z = m_Zet;

            dp.SetGamePosition(m_Position);

            m_CallParameters.Model = m_Parent;
            // The hash offsets the fixed-frame schedule below, so different flyers do their
            // periodic work on different frames.
            m_CallParameters.Hash = GetHashCode();

            ((LeviathanInertionCallParameters)m_Parameters).m_Caller.FlyerStart(m_CallParameters);

            SetProcessing(true);

            ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(true);
        }
    }

    public override void FixedUpdate()
    {
        ((LeviathanInertionCallParameters)m_Parameters).m_Caller.FlyerFixedUpdate(m_CallParameters);

        int hParam = m_CallParameters.Hash + AdvancedTime.Instance.GetFixedFrame();

        // Every 7th fixed frame the physics bodies refresh, and every 9th the off-screen jump
        // runs.
        if ((hParam + 2) % 7 == 0)
        {
            this.RunChilds<PhysicsBody>((b) =>
                {
                    b.Refresh();
                });
        }

        if ((hParam + 3) % 9 == 0)
        {
            {
                FastMoveIfOutside(ref m_Position, m_CallParameters.Position);
            }
        }
    }

    public override void Update()
    {
        var op = m_Position;
        var d = Vector2.Distance(m_Position, m_CallParameters.Position);        
        // Speed factor: the full 0.6 units per second from 3 units away or more, while 1.5 units
        // away gives f 0.5 and 0.3 units per second.
        var f = Mathf.Clamp(d, 0.0f, 3.0f) / 3.0f;

        var lm = (LeviathanInertionBehaviourModel)m_Parent;

        // Vector2 MoveTowards drops z, so the depth is restored next.
        m_Position = Vector2.MoveTowards(m_Position, m_CallParameters.Position, 0.6f * Time.deltaTime * f);

        m_Position.z = m_Zet;

        m_Position += (Vector3)lm.GetInertionVector();

        var dp = m_Parent.GetComponent<DynamicPosition>();

        dp.SetGamePosition(m_Position);

        // The frame's whole move, approach plus drift, becomes the next inertia after 5% damping,
        // so a throw fades out gradually.
        var v = m_Position - op;

        AutoFlipUpdate(v, d);

        v *= 0.95f;

        lm.SetInertionVector(v);

        var p = (LeviathanInertionCallParameters)m_Parameters;

        var x = Mathf.Abs(m_Position.x - m_CallParameters.Position.x);
        var y = Mathf.Abs(m_Position.y - m_CallParameters.Position.y);

        // Both axes must lie within ResolveDistance; this is checked every frame.
        if (x < m_CallParameters.ResolveDistance.x && y < m_CallParameters.ResolveDistance.y)
        {
            p.m_Caller.ResolveCall(m_Parent);
        }        
    }

    protected void AutoFlipUpdate(Vector2 inertion, float distance)
    {
        m_FlipTime += Time.deltaTime;

        bool flip = inertion.x > 0.0f;

        m_ExchangeDirectionTime += Time.deltaTime;

        // Within 2 units the flyer faces the call Center instead of its direction of motion.
        if (distance < 2.0f)
        {
            flip = m_CallParameters.Center.x > m_Position.x;
        }

        // Direction changes wait one second after the last change; nothing in this class resets
        // m_FlipTime, so that check holds back flips only in the first second of the flight.
        if (m_ExchangeDirectionTime > 1.0f)
            this.Run<FlipObjectDragger>((ff) =>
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

    public override void RefreshActionAnimation()
    {
        base.RefreshActionAnimation();

        this.Run<CharacterAnimator>((a) =>
        {
            a.SetMainAnimation("Fly");
        });
    }

    public override void Destruct()
    {
        ((LeviathanInertionBehaviourModel)m_Parent).SetFlyMode(false);

        if (ColorDragonLogic.Instance != null)
        {
            ColorDragonLogic.Instance.UnregisterAutoFly(m_Parent);
        }

        base.Destruct();

        SetProcessing(false);
    }
	
	public override string GetState()
	{
        var p = (LeviathanInertionCallParameters)m_Parameters;

		// Only the caller id is stored; position and inertia are not.
		return JsonUtility.ToJson(new LeviathenCenterAutoFlyMicroSaveData()
			{
				Caller = p.m_Caller.GetParentObject().GetId()
			});
	}

	public override void ApplyState(string state)
	{
		var p = JsonUtility.FromJson<LeviathenCenterAutoFlyMicroSaveData>(state);
		var c = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(p.Caller);
        ColorDragonCallBase cc = null;

        // The last ColorDragonCallBase found in the object's scope wins; cc stays null if there is
        // none.
        c.RunChildsObjectScope<ColorDragonCallBase>((k) =>
            {
                cc = k;
            });

        m_Parameters = new LeviathanInertionCallParameters(cc);

		Construct();
	}
}
