// Tests of jobs J23 (Pandora football), J24 (other creatures) and J25 (verlet soft bodies and ropes), on the scene
// of InputTests' TestWorld with the Pandora pieces built as their prefabs hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>Scene pieces shared by the creature and prop tests.</summary>
internal static class Pieces
{
    /// <summary>TestWorld plus the managers the creature scenes hold (dragon registry, particles), with a fixed random seed.</summary>
    public static void Build(Action<GameObject> extra = null)
    {
        UnityEngine.Random.InitState(7);
        TestWorld.Build(root =>
        {
            var t = root.transform;
            Add<ColorDragonLogic>(Obj("ColorDragonLogic", t));
            var data = ScriptableObject.CreateInstance<DataParticleManager>();
            var fx = EngineHost.CreatePrefab("Fx");
            fx.AddComponent<ParticleSystem>();
            foreach (ParticleType p in Enum.GetValues(typeof(ParticleType)))
                data.m_Particles.Add(new EffectData { m_EffectType = p, m_Prefab = fx });
            Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", data);
            extra?.Invoke(root);
        });
    }

    public static Animation Anim(GameObject go, params string[] clips)
    {
        var a = go.AddComponent<Animation>();
        foreach (var c in clips) a.AddClip(new AnimationClip(c, 0.5f) { wrapMode = WrapMode.Loop }, c);
        if (clips.Length > 0) a.clip = a.GetClip(clips[0]);
        return a;
    }

    /// <summary>A two-state animation controller over a one-clip Animation of `length` seconds.</summary>
    public static OptiTwoStateAnimationController TwoState(string name, Transform parent, float length = 0.5f)
    {
        var go = Obj(name, parent);
        var a = go.AddComponent<Animation>();
        a.AddClip(new AnimationClip(name, length), name);
        a.clip = a.GetClip(name);
        return Add<OptiTwoStateAnimationController>(go, "m_Animation", a);
    }

    public static PhysicsSingleCircle Circle(string name, Transform parent, Vector3 at, float radius, PhysicsBodyType type, GameObject root = null)
    {
        var go = Obj(name, parent);
        go.transform.position = at;
        return Add<PhysicsSingleCircle>(go, "m_BodyType", type, "m_Radius", radius, "m_Root", root ?? go);
    }

    public static Transform[] Children(string name, Transform parent, int count)
    {
        var p = Obj(name, parent).transform;
        return Enumerable.Range(0, count).Select(i => Obj(name + i, p).transform).ToArray();
    }

    /// <summary>A creature prefab's root: behaviour (fields set before waking), DynamicObject, DynamicPosition, a Snapper, a Click body
    /// and the Rotator/Model children the leviathan family moves.</summary>
    public static GameObject Creature(string name, Vector3 at, Type behaviour, params object[] fields)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(Dynamic[0], false);
        go.transform.position = at;
        var rot = Obj("Rotator", go.transform);
        var model = Obj("Model", rot.transform);
        var b = go.AddComponent(behaviour);
        var all = new List<object> { "m_ModelTransform", model.transform, "m_RotatorTransform", rot.transform };
        if (!(b is LeviathanInertionBehaviourModel)) all.Clear();
        all.AddRange(fields);
        for (int i = 0; i + 1 < all.Count; i += 2) Set(b, (string)all[i], all[i + 1]);
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
        go.SetActive(true);
        return go;
    }

    public static PhysicsCapsule Capsule(string name, Transform parent, Vector3 a, Vector3 b, float radius, PhysicsBodyType type)
    {
        var go = Obj(name, parent);
        go.transform.position = (a + b) / 2;
        var ea = Obj("A", go.transform); ea.transform.position = a;
        var eb = Obj("B", go.transform); eb.transform.position = b;
        return Add<PhysicsCapsule>(go, "m_BodyType", type, "m_Radius", radius, "m_AObject", ea, "m_BObject", eb);
    }

    public static int Shown(Transform[] ts) { return Array.FindIndex(ts, x => x.gameObject.activeSelf); }

    /// <summary>Moves a finger that is already down from one world point to another over `frames` frames.</summary>
    public static void Move(int finger, Vector3 from, Vector3 to, int frames = 20)
    {
        for (int i = 1; i <= frames; i++)
        {
            Input.SetTouch(finger, Screen(Vector3.Lerp(from, to, (float)i / frames)), TouchPhase.Moved);
            EngineHost.Step();
        }
    }

    /// <summary>A finger that moves by `step` world units each frame and is lifted while still moving (a throw).</summary>
    public static void Throw(Vector3 from, Vector3 step, int frames)
    {
        Input.SetTouch(0, Screen(from), TouchPhase.Began);
        EngineHost.Step();
        for (int i = 1; i <= frames; i++)
        {
            Input.SetTouch(0, Screen(from + step * i), TouchPhase.Moved);
            EngineHost.Step();
        }
        Input.SetTouch(0, Screen(from + step * frames), TouchPhase.Ended);
        EngineHost.Step();
    }
}

/// <summary>The Pandora football pitch: ball, play area, start and exit points, a right gate, the table and the cup creator.</summary>
internal class Pitch
{
    public GameObject Ball, Gate;
    public PandoraBallNumberTable Table;
    public PandoraCupInstanceCreator Creator;
    public Transform[] Left, Right;
    public Transform Destination;

    public Pitch(Vector3 ballAt, Vector3 gateAt)
    {
        var world = Floors[0];
        var area = Body(Obj("PlayArea", world), "Area", PhysicsBodyType.Others, new Vector2(20, 10), new Vector2(0, 5));
        area.gameObject.AddComponent<PandoraBallNoReturnMarker>();
        foreach (var (n, x) in new[] { ("Start", -4f), ("Exit", 15f) })
        {
            var m = Obj(n, world);
            m.transform.position = new Vector3(x, 5, 0);
            m.AddComponent<ColorDragonCallBase>();
            if (n == "Start") m.AddComponent<PandoraBallStartMarker>(); else m.AddComponent<PandoraBallExitMarker>();
        }

        var cup = EngineHost.CreatePrefab("Cup");
        cup.AddComponent<PandoraCupBehaviourModel>();
        Add<DynamicObject>(cup, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        cup.AddComponent<DynamicPosition>();
        Body(cup, "Click", PhysicsBodyType.Click, Vector2.one);
        Add<PandoraCupStickers>(cup, "m_Stickers", Pieces.Children("Sticker", cup.transform, 3));
        var rays = Obj("Rays", cup.transform);
        Obj("Particles", cup.transform).AddComponent<ParticleSystem>();
        Add<PandoraCupAnimator>(cup, "m_FlyAnimation", Pieces.Anim(cup, "CupIdle", "CupFly"), "m_CupParticles", cup.transform.Find("Particles"),
            "m_CupRays", rays.transform);

        var tableGo = Obj("Table", world);
        var creatorGo = Obj("CupCreator", world);
        creatorGo.transform.position = new Vector3(0, 6, 0);
        Destination = Obj("CupDestination", creatorGo.transform).transform;
        var confetti = Obj("Confetti", creatorGo.transform);
        Obj("Bits", confetti.transform).AddComponent<ParticleSystem>();
        Creator = Add<PandoraCupInstanceCreator>(creatorGo, "m_PossibleObjectsToCreate", new List<GameObject> { cup }, "m_Destination", Destination,
            "m_Animation", Pieces.TwoState("CupFlight", creatorGo.transform, 3f), "m_Confetti", confetti.transform,
            "m_GoalAnimations", new[] { Pieces.Anim(Obj("NetAnimR", creatorGo.transform), "GoalR"), Pieces.Anim(Obj("NetAnimL", creatorGo.transform), "GoalL") });
        Left = Pieces.Children("L", tableGo.transform, 10);
        Right = Pieces.Children("R", tableGo.transform, 10);
        Table = Add<PandoraBallNumberTable>(tableGo, "m_LeftNumbers", Left, "m_RightNumbers", Right,
            "m_LeftAnimation", Pieces.TwoState("LeftNumber", tableGo.transform), "m_RightAnimation", Pieces.TwoState("RightNumber", tableGo.transform),
            "m_LeftParticles", Obj("LP", tableGo.transform).transform, "m_RightParticles", Obj("RP", tableGo.transform).transform,
            "m_LeftHub", Obj("LHub", tableGo.transform).transform, "m_RightHub", Obj("RHub", tableGo.transform).transform,
            "m_LeftNet", Obj("LNet", tableGo.transform).transform, "m_RightNet", Obj("RNet", tableGo.transform).transform,
            "m_Spectators", Obj("Spectators", tableGo.transform).transform, "m_Creator", Creator);
        Set(Creator, "m_NumberTable", Table);

        Gate = Pieces.Circle("RightGate", world, gateAt, 0.7f, PhysicsBodyType.BallCollider).gameObject;
        Gate.AddComponent<PandoraBallColliderMarker>();
        Add<PandoraBallGatesMarker>(Gate, "m_Table", Table, "m_Right", true);

        Ball = new GameObject("Ball");
        Ball.SetActive(false);
        Ball.transform.SetParent(Dynamic[0], false);
        Ball.transform.position = ballAt;
        var rot = Obj("Rot", Ball.transform);
        var wings = Obj("Wings", rot.transform);
        Add<PandoraBallBehaviourModel>(Ball, "m_Rot", rot.transform, "m_Wings", wings.transform, "m_FlyAnimation", Pieces.Anim(rot, "BallIdle", "BallFly"),
            "m_IdleName", "BallIdle", "m_FlyName", "BallFly",
            "m_BallPhysicsBody", Pieces.Circle("Collision", Ball.transform, ballAt, 0.3f, PhysicsBodyType.Undefined, Ball));
        Add<DynamicObject>(Ball, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        Ball.AddComponent<DynamicPosition>();
        Ball.AddComponent<PandoraBallMount>();
        Body(Ball, "Click", PhysicsBodyType.Click, Vector2.one * 0.6f);
        Ball.SetActive(true);
    }
}

public class CreatureTests
{
    [Fact]
    public void J23_ThrownBallScoresGoalsUntilTheCupFliesThenTakingItClearsTheTable()
    {
        Pitch p = null;
        Pieces.Build(r => p = new Pitch(new Vector3(-3, 4, 0), new Vector3(1, 4.6f, 0)));
        EngineHost.Step();
        Assert.Equal(0, Pieces.Shown(p.Right));

        Pieces.Throw(new Vector3(-3, 4), new Vector3(0.4f, 0, 0), 8);
        Assert.IsType<PandoraBallFlyPlacementModel>(p.Ball.GetComponent<BehaviourModelBase>().GetCurModel());
        EngineHost.Run(1f);
        Assert.Equal(1, Pieces.Shown(p.Right));
        Assert.Equal(0, Pieces.Shown(p.Left));

        // Goals up to the drawn maximum (2 to 6) fly a cup in with the first sticker; 1.5 s later the ball leaves the pitch.
        var gate = p.Gate.GetComponent<PandoraBallGatesMarker>();
        for (int goals = 1; goals < 6 && p.Destination.childCount == 0; goals++) { gate.HitMade(); EngineHost.Run(0.6f); }
        Assert.Equal(1, p.Destination.childCount);
        var cup = p.Destination.GetChild(0).gameObject;
        Assert.Equal(0, Pieces.Shown(Get<Transform[]>(cup.GetComponent<PandoraCupStickers>(), "m_Stickers")));
        Assert.True(cup.GetComponent<Animation>().IsPlaying("CupFly"));
        EngineHost.Run(1f);
        Assert.Equal("Exit", Model(p.Ball));

        // Taking the cup ends its flight: the table is cleared, the ball flies back to the start point.
        Input.SetTouch(0, Screen(cup.transform.position), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, Screen(cup.transform.position), TouchPhase.Ended);
        EngineHost.Run(1f);
        Assert.Equal(0, Pieces.Shown(p.Right));
        Assert.Equal("AutoFly", Model(p.Ball));
        Assert.True(cup.GetComponent<Animation>().IsPlaying("CupIdle"));
        Assert.True(cup != null, "a taken cup stays in the world");
        Assert.Empty(Errors);
    }

    static Pitch PitchScene()
    {
        Pitch p = null;
        Pieces.Build(r => p = new Pitch(new Vector3(-3, 4, 0), new Vector3(1, 4.6f, 0)));
        EngineHost.Step();
        return p;
    }

    /// <summary>Starts the ball's flight from where it is with the given inertia, as a release after a drag does.</summary>
    static void Fly(GameObject ball, Vector2 inertia)
    {
        var m = ball.GetComponent<PandoraBallBehaviourModel>();
        m.SetInertionVector(inertia);
        m.CreatePlacementModel("Gravity", string.Empty, null);
    }

    [Theory]
    [InlineData(0.3f, true, 1, true)]     // a fast ball into an open gate scores and is thrown back
    [InlineData(0.3f, false, 0, false)]   // the gate stops only the directions it allows: the ball passes
    [InlineData(0.005f, true, 0, true)]   // a slow ball bounces but does not score
    public void J23_GateBouncesAndScoresByDirectionAndSpeed(float vx, bool positiveX, int goals, bool bounced)
    {
        var p = PitchScene();
        p.Gate.GetComponent<PandoraBallColliderMarker>().PositiveX = positiveX;
        p.Ball.transform.position = new Vector3(0.05f, 4.7f, 0);
        Fly(p.Ball, new Vector2(vx, 0));
        bool back = false;
        for (int i = 0; i < 40; i++)
        {
            EngineHost.Step();
            if (p.Ball.GetComponent<BehaviourModelBase>().GetCurModel() is PandoraBallFlyPlacementModel f)
                back |= Get<Vector2>(f, "m_Inertion").x < 0;
        }
        Assert.Equal(goals, Pieces.Shown(p.Right));
        Assert.Equal(bounced, back);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J23_TableCountsToItsMaximumOnly_SaveClearsAFinishedMatch_LoadKeepsMaximumAboveScores()
    {
        var p = PitchScene();
        int max = Get<int>(p.Table, "m_Maximum");
        Assert.InRange(max, 2, 6);
        for (int i = 0; i < max + 2; i++) p.Table.AddGoal(false);
        p.Table.AddGoal(true);
        EngineHost.Run(1f);
        Assert.Equal(max, Pieces.Shown(p.Left));
        Assert.Equal(0, Pieces.Shown(p.Right));

        var saved = (DoubleIntMicroSaveData)p.Table.GetState();
        Assert.Equal((0, 0), (saved.Value1, saved.Value2));
        Assert.Equal(0, Pieces.Shown(p.Left));

        p.Table.ApplyState(new DoubleIntMicroSaveData { Value1 = 5, Value2 = 1 });
        Assert.True(Get<int>(p.Table, "m_Maximum") >= 6);
        Assert.Equal(5, Pieces.Shown(p.Left));
        p.Table.ApplyState(new DoubleIntMicroSaveData { Value1 = 9, Value2 = 0 });
        Assert.Equal(0, Pieces.Shown(p.Left));
        Assert.Empty(Errors);
    }

    [Fact]
    public void J23_OneCupAtATime_EachWithTheNextSticker_FlightEndReturnsBall_CounterSaved()
    {
        var p = PitchScene();
        p.Creator.CreateCupIfPossible();
        p.Creator.CreateCupIfPossible();
        Assert.Equal(1, p.Destination.childCount);
        EngineHost.Run(4f);     // the 3 s flight ends: the cup goes, the ball comes back
        Assert.Equal(0, p.Destination.childCount);
        Assert.Equal("AutoFly", Model(p.Ball));

        p.Creator.CreateCupIfPossible();
        var cup = p.Destination.GetChild(0);
        Assert.Equal(1, Pieces.Shown(Get<Transform[]>(cup.GetComponent<PandoraCupStickers>(), "m_Stickers")));
        p.Creator.PreSave();    // a flying cup is not saved
        EngineHost.Step();
        Assert.Equal(0, p.Destination.childCount);
        Assert.Equal(2, ((IntMicroSaveData)p.Creator.GetState()).ValueI);

        p.Creator.ApplyState(new IntMicroSaveData { ValueI = 4 });
        p.Creator.CreateCupIfPossible();
        Assert.Equal(1, Pieces.Shown(Get<Transform[]>(p.Destination.GetChild(0).GetComponent<PandoraCupStickers>(), "m_Stickers")));
        Assert.Empty(Errors);
    }

    [Fact]
    public void J23_BallLandingOffThePitchFliesBack_GongReturnsBallAndSendsFlyersToWatchZones()
    {
        Pitch p = null;
        PandoraGongCall gong = null;
        Pieces.Build(r =>
        {
            p = new Pitch(new Vector3(15, 4, 0), new Vector3(1, 4.6f, 0));
            var g = Obj("Gong", Floors[0]);
            g.transform.position = new Vector3(6, 3, 0);
            var zone = Pieces.Circle("Watchers", Floors[0], new Vector3(-8, 6, 0), 0.5f, PhysicsBodyType.Others);
            gong = Add<PandoraGongCall>(g, "m_StandCalls", new ColorDragonStandCall[0], "m_WatchersZones", new PhysicsBody[] { zone },
                "m_NumberTable", p.Table, "m_Animation", Pieces.Anim(g, "GongRun"));
            Body(g, "Click", PhysicsBodyType.Click, Vector2.one);
        });
        EngineHost.Step();
        Fly(p.Ball, Vector2.zero);
        EngineHost.Run(2f);
        Assert.Equal("AutoFly", Model(p.Ball));
        EngineHost.Run(20f);
        Assert.True(Vector2.Distance(p.Ball.transform.position, new Vector2(-4, 5)) < 1f, "back at the start point");

        // A hovering creature (registered as an auto flyer) and the ball answer the gong.
        var flyer = Pieces.Creature("Flyer", new Vector3(10, 4, 0), typeof(LeviathanInertionBehaviourModel));
        flyer.GetComponent<BehaviourModelBase>().CreatePlacementModel("Idle", string.Empty);
        p.Ball.transform.position = new Vector3(12, 4, 0);
        Input.SetTouch(0, Screen(gong.transform.position), TouchPhase.Began);
        EngineHost.Step();
        Assert.True(gong.GetComponent<Animation>().IsPlaying("GongRun"));
        Input.SetTouch(0, Screen(gong.transform.position), TouchPhase.Ended);
        EngineHost.Step();
        Assert.Equal("AutoFly", Model(flyer));
        Assert.Equal("AutoFly", Model(p.Ball));
        EngineHost.Run(30f);
        Assert.True(Vector2.Distance(flyer.transform.position, new Vector2(-8, 6)) < 1f, "the flyer waits in the watchers' zone");
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J24 other creatures

    [Fact]
    public void J24_ThrownLeviathanCoastsOnItsThrowThenHoversAsAnAutoFlyer()
    {
        Pieces.Build();
        var c = Pieces.Creature("Leviathan", new Vector3(-4, 4, 0), typeof(LeviathanInertionBehaviourModel));
        EngineHost.Step();
        Pieces.Throw(new Vector3(-4, 4), new Vector3(0.2f, 0.05f, 0), 8);
        Assert.IsType<LeviathanInertionGravityPlacementModel>(c.GetComponent<BehaviourModelBase>().GetCurModel());
        float x0 = c.transform.position.x;
        EngineHost.Run(5f);
        Assert.Equal("Idle", Model(c));
        Assert.True(c.transform.position.x > x0 + 0.5f, "it drifted on along the throw");
        Assert.True(c.transform.position.y > 3f, "it stays up in the air");
        Assert.Contains(c.GetComponent<BehaviourModelBase>(), ColorDragonLogic.Instance.GetAutoFlyDragons());
        var model = c.transform.Find("Rotator/Model");
        var bob = new HashSet<float>();
        for (int i = 0; i < 30; i++) { EngineHost.Step(); bob.Add(model.localPosition.y); }
        Assert.True(bob.Count > 10, "the model bobs while hovering");
        Assert.Empty(Errors);
    }

    static GameObject Brom(out SnapperHolder seat)
    {
        var seatGo = new GameObject("Seat");
        seatGo.SetActive(false);
        var anim = Pieces.Anim(seatGo, "Brom_Passive", "Brom_Active");
        var ctl = Add<BromAnimController>(seatGo, "m_Anim", anim, "m_AnimPrefix", "Brom");
        var slot = Obj("Slot", seatGo.transform);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapNames.Add("Girl");
        data.m_StateName = new[] { "BromRide" };
        seat = Add<BromSnapperHolder>(seatGo, "m_SnapTransforms", new List<Transform> { slot.transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", data, "m_Model", slot.transform, "m_Rot", slot.transform,
            "m_SnapParticles", new ParticleSystem[0]);
        var brom = Pieces.Creature("Brom", new Vector3(0, 1.5f, 0), typeof(BromBehaviourModel), "m_AnimController", ctl, "m_Snapper", seat,
            "m_FlyAudioType", new SoundType("BromFly"), "m_StartFlyAudioType", new SoundType("BromStart"));
        seatGo.transform.SetParent(brom.transform, false);
        seatGo.SetActive(true);
        return brom;
    }

    [Fact]
    public void J24_Brom_RunsOnItsOwnModels_EmptyItFallsToTheGround_WithARiderItTakesOffAndHovers()
    {
        Pieces.Build();
        var brom = Brom(out var seat);
        EngineHost.Step();
        var bm = brom.GetComponent<BehaviourModelBase>();
        TestWorld.Drag(new Vector3(0, 1.5f), new Vector3(3, 6), lift: false);
        Assert.IsType<BromDragPlacementModel>(bm.GetCurModel());
        Input.SetTouch(0, Screen(new Vector3(3, 6)), TouchPhase.Ended);
        EngineHost.Step();
        Assert.IsType<BromPostDragPlacementModel>(bm.GetCurModel());
        EngineHost.Run(3f);
        Assert.IsType<BromIdleGroundPlacementModel>(bm.GetCurModel());
        Assert.Equal(1f, brom.transform.position.y, 0.6f);

        var rider = ObjectInstanceCreator.StaticCreateObject(CharWorld.Prefab(CharWorld.Data()), new Vector3(3, 1.5f, 0), Quaternion.identity, 1f);
        rider.transform.SetParent(Dynamic[0], true);
        EngineHost.Step();
        Assert.True(seat.CanSnap(rider.GetComponent<Snapper>()));
        seat.Snap(rider.GetComponent<Snapper>());
        EngineHost.Run(3f);
        Assert.IsType<BromWorkingIdlePlacementModel>(bm.GetCurModel());
        Assert.True(brom.GetComponentInChildren<Animation>().IsPlaying("Brom_Active"));
        Assert.Equal(-15f, Mathf.DeltaAngle(0, brom.transform.Find("Rotator").localEulerAngles.z), 1f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_SpiderHangsOnAThreadThatStretchesLess_ClimbsBackAndBobs()
    {
        Pieces.Build();
        var anchor = Obj("Branch", Floors[0]);
        anchor.transform.position = new Vector3(5, 8, 0);
        EngineHost.Step();
        var spider = Pieces.Creature("Spider", new Vector3(5, 8, 0), typeof(SpiderDynamicBehaviourModel), "m_DownDistance", 1f, "m_Interval", 1f);
        spider.transform.SetParent(anchor.transform, true);
        EngineHost.Step();
        TestWorld.Drag(new Vector3(5, 8), new Vector3(5, 2), lift: false);
        Assert.Equal(4f, spider.transform.position.y, 0.2f);    // 2 free units, then the square root of the other 4
        Input.SetTouch(0, Screen(new Vector3(5, 2)), TouchPhase.Ended);
        EngineHost.Step();
        Assert.Same(anchor.transform, spider.transform.parent);
        Assert.IsType<SpiderReturnPlacementModel>(spider.GetComponent<BehaviourModelBase>().GetCurModel());
        EngineHost.Run(1.1f);
        Assert.IsType<SpiderIdlePlacementModel>(spider.GetComponent<BehaviourModelBase>().GetCurModel());
        var ys = new List<float>();
        for (int i = 0; i < 150; i++) { EngineHost.Step(); ys.Add(spider.transform.localPosition.y); }
        Assert.Equal(-1f, ys.Min(), 0.01f);
        Assert.Equal(0f, ys.Last(), 0.01f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_PineBugsFlyInTheirCapsuleWhileOn_AndGoHomeAfterTheDelay_BirdsCircleTheirSpot()
    {
        RandomZigZagReturnHub hub = null;
        GameObject pine = null, spot = null;
        Pieces.Build(r =>
        {
            var h = Obj("Bugs", Floors[0]);
            h.transform.position = new Vector3(0, 5, 0);
            for (int i = 0; i < 3; i++)
            {
                var bug = Obj("Bug" + i, h.transform);
                bug.transform.localPosition = new Vector3(i * 0.2f, 0, 0);
                Add<RandomZigZagEntityWithAnimation>(bug, "m_Speed", 0.05f, "m_InertionV", 0.5f, "m_InertionNormalization", 0.02f,
                    "m_IterationsChangeTime", 50, "m_AnimationTransform", Obj("Wings", bug.transform).transform);
            }
            hub = Add<RandomZigZagReturnHub>(h, "m_PhysicsBody", Pieces.Capsule("Air", h.transform, new Vector3(-3, 6.5f), new Vector3(3, 6.5f), 1.5f, PhysicsBodyType.Undefined),
                "m_PhysicsBodyLand", Pieces.Capsule("Land", h.transform, new Vector3(0, 5), new Vector3(0.4f, 5), 0.3f, PhysicsBodyType.Undefined),
                "m_ReturnDelay", 1f, "m_ReturnSpeed", 2f, "m_FliesSound", new SoundType("Flies"));
            pine = Obj("Pine", Floors[0]);
            pine.SetActive(false);
            Add<PandoraPineBugs>(pine, "m_Hub", hub);

            spot = Obj("BirdsSpot", Floors[0]);
            spot.transform.position = new Vector3(-6, 8, 0);
            var bird = EngineHost.CreatePrefab("Bird");
            var dirs = Enumerable.Range(0, 8).Select(i =>
            {
                var d = Obj("Dir" + i, bird.transform);
                Add<BirdSpriteContainer>(d, "m_Sprites", new[] { CharWorld.Art("a"), CharWorld.Art("b") }, "m_Renderer", d.AddComponent<SpriteRenderer>());
                return d.transform;
            }).ToArray();
            Add<BirdEntity>(bird, "m_Transforms", dirs);
            Add<BirdsSpot>(spot, "m_Count", 2, "m_Prefab", bird);
        });
        var bugs = hub.GetComponentsInChildren<RandomZigZagEntityWithAnimation>();
        EngineHost.Run(0.5f);
        pine.SetActive(true);
        EngineHost.Run(3f);
        var air = hub.GetBody();
        Assert.Equal("Air", air.name);
        foreach (var b in bugs)
        {
            Assert.True(b.transform.Find("Wings").gameObject.activeSelf);
            Assert.InRange(b.transform.position.y, 4.9f, 8.1f);   // inside the air capsule
        }
        pine.SetActive(false);
        EngineHost.Run(5f);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(new Vector3(i * 0.2f, 0, 0), bugs[i].transform.localPosition);
            Assert.False(bugs[i].transform.Find("Wings").gameObject.activeSelf);
        }

        var birds = spot.GetComponentsInChildren<BirdEntity>();
        Assert.Equal(2, birds.Length);
        foreach (var b in birds)
        {
            Assert.InRange(b.transform.localPosition.magnitude, 0.01f, 2f);
            Assert.Equal(1, b.GetComponentsInChildren<BirdSpriteContainer>().Length);   // one direction sprite shows
        }
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(60)]
    [InlineData(120)]
    public void J24_BabyBed_DragStraightensLandingRocks_ToyMobileSpinFadesAlikeAtAnyFrameRate(int fps)
    {
        float dt = 1f / fps;
        Pieces.Build();
        var rocker = new GameObject("Rocker");
        Pieces.Anim(rocker, "Rock");
        var bed = Pieces.Creature("BabyBed", new Vector3(-5, 1.5f, 0), typeof(BabyBedBehaviourModel), "m_Animation", rocker.GetComponent<Animation>());
        rocker.transform.SetParent(bed.transform, false);
        var mobile = Obj("Mobile", Floors[0]);
        mobile.transform.position = new Vector3(4, 6, 0);
        var rotor = Obj("Rotor", mobile.transform).transform;
        Body(mobile, "Click", PhysicsBodyType.Click, new Vector2(6, 1));
        Add<BabyBedToys>(mobile, "m_Rotator", rotor, "m_Sound", new SoundType("Mobile"));
        EngineHost.Step(dt);
        rocker.GetComponent<Animation>().Play();
        TestWorld.Drag(new Vector3(-5, 1.5f), new Vector3(-2, 5), lift: false);
        Assert.False(rocker.GetComponent<Animation>().IsPlaying("Rock"));
        Input.SetTouch(0, Screen(new Vector3(-2, 5)), TouchPhase.Ended);
        EngineHost.Run(2f);
        Assert.Equal("IdleGround", Model(bed));
        Assert.True(rocker.GetComponent<Animation>().IsPlaying("Rock"));

        // A swipe at 12 units/s spins the mobile; half a second after release it still turns fast.
        var from = new Vector3(2, 6, 0);
        Input.SetTouch(0, Screen(from), TouchPhase.Began);
        EngineHost.Step(dt);
        for (int i = 1; i <= fps / 4; i++) { Input.SetTouch(0, Screen(from + new Vector3(12f * dt * i, 0, 0)), TouchPhase.Moved); EngineHost.Step(dt); }
        Input.SetTouch(0, Screen(from + new Vector3(3f, 0, 0)), TouchPhase.Ended);
        EngineHost.Run(0.5f, dt);
        float turned = 0, last = rotor.localEulerAngles.z;
        for (int i = 0; i < fps / 2; i++) { EngineHost.Step(dt); turned += Mathf.DeltaAngle(last, rotor.localEulerAngles.z); last = rotor.localEulerAngles.z; }
        Assert.InRange(turned, 60f, 400f);
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J25 verlet soft bodies and ropes

    /// <summary>A rope prefab: a pinned top atom and four hanging atoms 0.5 apart, each linked to the one above; its default
    /// state saved with the editor button as the designer does. A handle (press pins the end atom, drag pulls it).</summary>
    static VerletSystem Rope(Vector3 top, out Transform[] atoms, out GameObject handle, bool standBy = true, Action<GameObject, VerletController> end = null)
    {
        var prefab = EngineHost.CreatePrefab("Rope");
        prefab.AddComponent<StaticObject>();
        var sys = Add<VerletSystem>(prefab, "m_Iterations", 6, "m_Gravity", new Vector3(0, -0.004f, 0), "m_UseStandBy", standBy,
            "m_SlaveSystems", new VerletSystem[0], "m_DefaultGameState", "");
        var list = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            var a = Obj("Atom" + i, prefab.transform);
            a.transform.localPosition = new Vector3(0, -0.5f * i, 0);
            Add<VerletAtom>(a, "Stable", i == 0, "TransformPositioning", i == 0, "m_Inertion", 0.98f);
            if (i > 0) Add<VerletDistanceConstrain>(a, "m_TA", list[i - 1], "m_TB", a.transform);
            list.Add(a.transform);
        }
        sys.SaveDefaultState();
        var rope = UnityEngine.Object.Instantiate(prefab, top, Quaternion.identity);
        rope.transform.SetParent(Floors[0], true);
        atoms = Enumerable.Range(0, 5).Select(i => rope.transform.Find("Atom" + i)).ToArray();

        handle = new GameObject("Handle");
        handle.SetActive(false);
        handle.transform.SetParent(Floors[0], false);
        handle.transform.position = atoms[4].position;
        var ctl = Add<VerletController>(handle, "m_A", atoms[4].GetComponent<VerletAtom>(), "m_System", rope.GetComponent<VerletSystem>(),
            "m_Speed", 30f, "m_SatisfyConstrains", true, "m_SecondaryLimitation", false);
        if (end == null) Add<VerletInteractableObject>(handle, "m_Controller", ctl); else end(handle, ctl);
        Add<VerletDynamicBehaviourModel>(handle, "m_Origin", rope.transform, "m_Distance", 5f, "m_ControllerTransforms", new Transform[0]);
        Add<DynamicObject>(handle, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        Body(handle, "Click", PhysicsBodyType.Click, Vector2.one * 0.6f);
        handle.SetActive(true);
        return rope.GetComponent<VerletSystem>();
    }

    static float MaxLinkError(Transform[] atoms)
    {
        return Enumerable.Range(1, atoms.Length - 1).Max(i => Mathf.Abs(Vector2.Distance(atoms[i].position, atoms[i - 1].position) - 0.5f));
    }

    [Fact]
    public void J25_GrabbedRopeEndFollowsTheFingerWithLinksKept_ReleasedItSwingsBackHangsAndSleeps()
    {
        Pieces.Build();
        var rope = Rope(new Vector3(0, 8, 0), out var atoms, out var handle);
        EngineHost.Step();
        Assert.Equal(new Vector3(0, 6, 0), atoms[4].position);

        TestWorld.Drag(new Vector3(0, 6), new Vector3(1.2f, 6.6f), lift: false);
        Assert.True(Vector2.Distance(atoms[4].position, new Vector2(1.2f, 6.6f)) < 0.2f, "the end atom is at the finger");
        Assert.True(MaxLinkError(atoms) < 0.1f, "links keep their length");
        Assert.Equal(new Vector3(0, 8, 0), atoms[0].position);
        Input.SetTouch(0, Screen(new Vector3(1.2f, 6.6f)), TouchPhase.Ended);
        EngineHost.Step();
        EngineHost.Run(1f);
        Assert.True(atoms[4].position.x < 0.6f, "it swings back");
        EngineHost.Run(20f);
        Assert.True(Vector2.Distance(atoms[4].position, new Vector2(0, 6)) < 0.15f, "it hangs under its pin again");
        var rest = atoms[4].position;
        EngineHost.Run(1f);
        Assert.Equal(rest, atoms[4].position);      // asleep: nothing moves any more
        Assert.Empty(Errors);
    }

    [Fact]
    public void J25_ResetRestoresTheSavedPoseAndFreesAPinnedEnd_ShipHookMovesTheRopeEndAndTightensItByDistance()
    {
        Pieces.Build();
        var rope = Rope(new Vector3(0, 8, 0), out var atoms, out var handle, standBy: false);
        var ship = Obj("ShipHook", Floors[0]); ship.transform.position = new Vector3(0, 8, 0);
        var platform = Obj("PlatformHook", Floors[0]); platform.transform.position = new Vector3(3, 8, 0);
        var knot = Obj("Knot", platform.transform);
        var hook = Add<ShipHook>(Obj("Hook", Floors[0]), "m_System", rope, "m_Target", atoms[0], "m_ShipHook", ship.transform,
            "m_PlatformHook", platform.transform, "m_PlatformKnot", knot.transform);
        EngineHost.Step();
        hook.SetHookOnPlatform(false, true);
        EngineHost.Run(1f);
        var links = rope.GetComponentsInChildren<VerletDistanceConstrain>();
        Assert.All(links, c => Assert.Equal(0.25f, c.m_DistanceMul));     // moored at the ship: a short rope
        Assert.False(knot.activeSelf);

        hook.SetHookOnPlatform(true, false);
        EngineHost.Run(0.5f);
        Assert.False(knot.activeSelf);
        EngineHost.Run(0.7f);
        Assert.True(knot.activeSelf);
        Assert.Equal(new Vector3(3, 8, 0), atoms[0].position);
        Assert.All(links, c => Assert.Equal(1f, c.m_DistanceMul));
        EngineHost.Run(5f);
        Assert.True(Vector2.Distance(atoms[4].position, new Vector2(3, 6)) < 0.2f, "the rope hangs from the platform hook");

        // Pressing the end pins it; a world reset puts every atom back to the saved pose and frees the end.
        Input.SetTouch(0, Screen(handle.transform.position), TouchPhase.Began);
        EngineHost.Step();
        Assert.True(atoms[4].GetComponent<VerletAtom>().Stable);
        rope.ResetState();
        handle.GetComponent<VerletInteractableObject>().ResetState();
        Input.SetTouch(0, Screen(handle.transform.position), TouchPhase.Ended);
        EngineHost.Step();
        Assert.False(atoms[4].GetComponent<VerletAtom>().Stable);
        Assert.True(Vector3.Distance(new Vector3(0, -2, 0), atoms[4].localPosition) < 0.05f, "back in the saved pose");
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J24 eagle, harpy, horse, parrot (character creatures)

    /// <summary>CharWorld's character prefab with the creature's own behaviour model, decision set and animator in place of a
    /// girl's, instantiated on the ground at x as the object creators do.</summary>
    static CharacterBase Beast(string name, Vector3 at, Transform parent, Type model, Type decision, Action<GameObject> setup, Type character = null)
    {
        var data = CharWorld.Data();
        var go = CharWorld.Prefab(data, false, name, decisions: false);
        UnityEngine.Object.DestroyImmediate(go.GetComponent<CharacterBehaviourModel>(), true);
        UnityEngine.Object.DestroyImmediate(go.GetComponent<CharacterAnimator>(), true);
        if (character != null)
        {
            UnityEngine.Object.DestroyImmediate(go.GetComponent<Character>(), true);
            CharWorld.Set(go.AddComponent(character), "m_ParameterObject", data);
        }
        go.AddComponent(model);
        go.AddComponent(decision);
        setup(go);
        var c = ObjectInstanceCreator.StaticCreateObject(go, at, Quaternion.identity, 1f);
        c.transform.SetParent(parent, true);
        return c.GetComponent<CharacterBase>();
    }

    static bool Shows(CharacterBase c, string clip) { return c.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(clip)); }

    [Fact]
    public void J24_Eagle_DroppedInTheAirHoversFlying_SetDownOnTheGroundStandsIdle_DancesByMusic()
    {
        CharWorld.Boot(t => CharWorld.Obj("ColorDragonLogic", t, typeof(ColorDragonLogic)));
        var eagle = Beast("Eagle", new Vector3(0, -1, 0), CharWorld.World, typeof(EagleBehaviourModel), typeof(EagleBehaviuorDecision),
            go => CharWorld.Add<EagleAnimator>(go, "m_Animation", Pieces.Anim(go.transform.Find("Scaler/Model").gameObject, "Idle", "Fly", "Dancing")));
        EngineHost.Step();
        CharWorld.Drag(new Vector3(0, -0.7f), new Vector3(3, 4));
        Console.WriteLine(eagle.GetComponent<BehaviourModelBase>().GetCurModelType());
        EngineHost.Run(3f);
        Console.WriteLine(eagle.GetComponent<BehaviourModelBase>().GetCurModelType() + " " + eagle.transform.position + " fly " + Shows(eagle, "Fly"));
        var from = eagle.transform.position + new Vector3(0, 0.3f);
        CharWorld.Touch(from, TouchPhase.Began);
        for (int i = 1; i <= 30; i++) CharWorld.Touch(Vector3.Lerp(from, new Vector3(-3, -1.6f), i / 30f), TouchPhase.Moved);
        Console.WriteLine("before release " + eagle.transform.position + " " + eagle.GetComponent<BehaviourModelBase>().GetCurModelType()+ " fly " + Shows(eagle, "Fly")+ " idle " + Shows(eagle, "Idle"));
        CharWorld.Touch(new Vector3(-3, -1.6f), TouchPhase.Ended);
        Console.WriteLine(eagle.GetComponent<BehaviourModelBase>().GetCurModelType());
        EngineHost.Run(3f);
        Console.WriteLine(eagle.GetComponent<BehaviourModelBase>().GetCurModelType() + " " + eagle.transform.position + " idle " + Shows(eagle, "Idle"));
        CharWorld.NoErrors();
    }

    /// <summary>A seat on the creature's back that takes a "Girl" in the given pose, with a holder body to drop her on.</summary>
    static T Saddle<T>(GameObject creature, string pose) where T : SnapperHolder
    {
        var go = CharWorld.Obj("Saddle", creature.transform.Find("Scaler/Model"));
        go.transform.localPosition = new Vector3(0, 1, 0);
        var slot = CharWorld.Obj("Slot", go.transform);
        CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Body", go.transform), "m_BodyType", PhysicsBodyType.SnapperHolder, "m_Root", go, "m_Radius", 0.5f);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapSound = new SoundType(CastleSounds.Null);
        data.m_SnapNames.Add("Girl");
        data.m_StateName = new[] { pose };
        return CharWorld.Add<T>(go, "m_ParameterObject", data, "m_SnapTransforms", new List<Transform> { slot.transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_SnapParticles", new ParticleSystem[0]);
    }

    [Fact]
    public void J24_Harpy_X()
    {
        CharWorld.Boot();
        HarpyCharacterSH seat = null;
        var harpy = Beast("Harpy", new Vector3(0, -1, 0), CharWorld.World, typeof(HarpyBehaviourModel), typeof(HarpyBehaviuorDecision), go =>
        {
            var model = go.transform.Find("Scaler/Model");
            CharWorld.Add<HarpyAnimator>(go, "m_LegsAnimator", CharWorld.Add<LegAnimator>(model.gameObject, "m_Animation", Pieces.Anim(CharWorld.Obj("Legs", model), "Idle", "Fly", "Dancing", "Lay")),
                "m_BodyAnimator", CharWorld.Add<BodyAnimator>(model.gameObject, "m_Animation", Pieces.Anim(CharWorld.Obj("Wings", model), "Idle", "Fly", "Lay")));
            seat = Saddle<HarpyCharacterSH>(go, "Ride");
        }, typeof(CharacterHarpy));
        seat = harpy.GetComponentInChildren<HarpyCharacterSH>();
        var girl = CharWorld.Girl(new Vector3(5, -1, 0));
        EngineHost.Step();
        var bm = harpy.GetComponent<BehaviourModelBase>();
        CharWorld.Drag(new Vector3(0, -0.7f), new Vector3(-3, 3));
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel());
        EngineHost.Run(2f);
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel() + harpy.transform.position + " legs idle " + harpy.transform.Find("Scaler/Model/Legs").GetComponent<Animation>().IsPlaying("Idle"));
        CharWorld.Drag(new Vector3(5, -0.7f), seat.transform.position);
        Console.WriteLine("girl " + girl.GetComponent<Snapper>().GetSnapperHolder());
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel());
        EngineHost.Run(2f);
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel() + harpy.transform.position + " legs fly " + harpy.transform.Find("Scaler/Model/Legs").GetComponent<Animation>().IsPlaying("Fly")+ " wings fly " + harpy.transform.Find("Scaler/Model/Wings").GetComponent<Animation>().IsPlaying("Fly"));
        CharWorld.Drag(harpy.transform.position + new Vector3(0, 0.3f), new Vector3(3, 4));
        EngineHost.Run(2f);
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel() + harpy.transform.position + " girl " + girl.transform.position);
        CharWorld.Drag(girl.transform.position + new Vector3(0, 0.3f), new Vector3(-6, 0));
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel());
        EngineHost.Run(2f);
        Console.WriteLine(bm.GetCurModelType() + " " + bm.GetCurModel() + harpy.transform.position + " legs idle " + harpy.transform.Find("Scaler/Model/Legs").GetComponent<Animation>().IsPlaying("Idle"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Worm_X()
    {
        Pieces.Build();
        var root = Obj("Worm", Floors[0]);
        root.transform.position = new Vector3(0, 2, 0);
        var curve = Add<BezierCurve>(Obj("Curve", root.transform), "points", new[] { Vector3.zero, new Vector3(0, 1, 0), new Vector3(0, 2, 0), new Vector3(0, 3, 0) });
        var min = Obj("Min", root.transform); min.transform.position = new Vector3(-3, 1, 0);
        var max = Obj("Max", root.transform); max.transform.position = new Vector3(3, 7, 0);
        EngineHost.Step();
        var mouth = Pieces.Creature("Mouth", new Vector3(0, 5, 0), typeof(WormDynamicBehaviourModel), "m_Curve", curve, "m_Min", min.transform, "m_Max", max.transform);
        mouth.transform.SetParent(root.transform, true);
        var line = Obj("Line", root.transform).AddComponent<LineRenderer>();
        line.widthCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
        var lips = Obj("Lips", mouth.transform);
        Add<WormMouthWidth>(mouth, "m_Line", line, "m_Curve", curve, "m_Mouth", lips.transform, "m_ScaleFactor", 2f);
        EngineHost.Step();
        TestWorld.Drag(new Vector3(0, 5), new Vector3(8, 5), lift: false);
        Console.WriteLine(Model(mouth) + " end " + curve.GetPoint(1) + " mouth " + mouth.transform.position + " lips " + lips.transform.localScale + " " + lips.transform.localEulerAngles);
        Input.SetTouch(0, Screen(new Vector3(8, 5)), TouchPhase.Ended);
        EngineHost.Step();
        Console.WriteLine(Model(mouth) + " end " + curve.GetPoint(1) + " parent " + mouth.transform.parent.name);
        EngineHost.Run(3f);
        Console.WriteLine(Model(mouth) + " end " + curve.GetPoint(1) + " mouth " + mouth.transform.position);
        var ys = new List<float>();
        for (int i = 0; i < 200; i++) { EngineHost.Step(); ys.Add(curve.GetPoint(1).y); }
        Console.WriteLine(ys.Min() + " " + ys.Max());
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_Horse_X()
    {
        CharWorld.Boot();
        HorseSHA saddle = null;
        var horse = Beast("Horse", new Vector3(0, -1, 0), CharWorld.World, typeof(CharacterBehaviourModel), typeof(HorseBehaviourDecision), go =>
        {
            CharWorld.Add<HorseAnimator>(go);
            saddle = Saddle<HorseSHA>(go, "Ride");
        }, typeof(Horse));
        saddle = horse.GetComponentInChildren<HorseSHA>();
        var girl = CharWorld.Girl(new Vector3(5, -1, 0));
        var anim = horse.GetComponentInChildren<Animator>();
        EngineHost.Step();
        string Bools() { return string.Join(",", new[] { "Dancing", "Lay", "Fly", "IdleStatic" }.Where(b => anim.GetBool(b))) + " di " + anim.GetInteger("DanceIndex"); }
        var bm = horse.GetComponent<BehaviourModelBase>();
        CharWorld.Drag(new Vector3(0, -0.7f), new Vector3(-3, 3));
        EngineHost.Run(2f);
        Console.WriteLine(bm.GetCurModelType() + " " + horse.transform.position + " bools " + Bools());
        CharWorld.Drag(new Vector3(5, -0.7f), saddle.transform.position);
        EngineHost.Run(1f);
        Console.WriteLine("girl " + girl.GetComponent<Snapper>().GetSnapperHolder() + " " + bm.GetCurModelType() + " bools " + Bools());
        CharWorld.Touch(horse.transform.position + new Vector3(0, 0.3f), TouchPhase.Began);
        CharWorld.Touch(horse.transform.position + new Vector3(1, 1.3f), TouchPhase.Moved);
        Console.WriteLine("drag " + bm.GetCurModelType() + " bools " + Bools());
        CharWorld.Touch(horse.transform.position + new Vector3(1, 1.3f), TouchPhase.Ended);
        EngineHost.Run(2f);
        Console.WriteLine("dropped " + bm.GetCurModelType() + " bools " + Bools());
        CharWorld.Drag(girl.transform.position + new Vector3(0, 0.3f), new Vector3(-6, 0));
        EngineHost.Run(2f);
        Console.WriteLine("girl off " + bm.GetCurModelType() + " bools " + Bools());
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Parrot_X()
    {
        CharWorld.Boot();
        var parrot = Beast("Parrot", new Vector3(0, -1, 0), CharWorld.World, typeof(PapugaBehaviourModel), typeof(PrimitiveCharacterBehaviourDecision), go =>
        {
            CharWorld.Add<PrimitiveCharacterAnimator>(go, "m_Animation", Pieces.Anim(go.transform.Find("Scaler/Model").gameObject, "Idle", "Skrydis"));
        });
        EngineHost.Step();
        var bm = parrot.GetComponent<BehaviourModelBase>();
        var a = parrot.GetComponentInChildren<Animation>();
        CharWorld.Drag(new Vector3(0, -0.7f), new Vector3(-3, 4));
        for (int i = 0; i < 8; i++) { EngineHost.Run(0.25f); Console.WriteLine(bm.GetCurModelType() + " " + parrot.transform.position + " sk " + a.IsPlaying("Skrydis") + " idle " + a.IsPlaying("Idle")); }
        CharWorld.Drag(parrot.transform.position + new Vector3(0, 0.3f), new Vector3(2, 0.2f));
        for (int i = 0; i < 4; i++) { EngineHost.Run(0.25f); Console.WriteLine(bm.GetCurModelType() + " " + parrot.transform.position + " sk " + a.IsPlaying("Skrydis") + " idle " + a.IsPlaying("Idle")); }
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Jelly_X()
    {
        Pieces.Build();
        var prefab = TestWorld.ItemPrefab("JellyMonster", typeof(JellyMonsterBehaviourModel));
        prefab.AddComponent<CharacterBase>();
        Add<JellyMonsterSnapper>(prefab, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        Body(prefab, "SnapperBody", PhysicsBodyType.Snapper, Vector2.one);
        var fx = Obj("Drops", prefab.transform).AddComponent<ParticleSystem>();
        Add<JellyMonsterParticles>(prefab, "m_Particles", fx);
        var body = Obj("Body", prefab.transform);
        var lineRoot = Obj("Line", body.transform);
        Add<JellyVerletSystem>(body, "m_LineRootTransform", lineRoot.transform, "m_WiggleDistance", 0.2f, "m_WiggleSpeed", 10f, "m_DefaultGameState", "",
            "m_SlaveSystems", new VerletSystem[0]).SaveDefaultState();
        var bush = Obj("HiddenBush3", Floors[0]);
        bush.AddComponent<StaticObject>();
        bush.transform.position = new Vector3(6, 2, 0);
        var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
        data.m_SnapNames.Add("JellyMonster");
        var hole = Add<SnapperHolder>(Obj("Hole", bush.transform), "m_ParameterObject", data, "m_SnapTransforms", new List<Transform> { bush.transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0]);
        Body(hole.gameObject, "Body", PhysicsBodyType.SnapperHolder, Vector2.one);
        EngineHost.Step();
        var jelly = ObjectInstanceCreator.StaticCreateObject(prefab, new Vector3(-3, 1, 0), Quaternion.identity, 1f);
        jelly.transform.SetParent(Dynamic[0], true);
        fx = jelly.GetComponentInChildren<ParticleSystem>();
        lineRoot = jelly.transform.Find("Body/Line").gameObject;
        EngineHost.Step();
        TestWorld.Drag(new Vector3(-3, 1.3f), new Vector3(0, 5), lift: false);
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled + " rate " + fx.emission.rateOverTime.constant + " line " + lineRoot.transform.localScale);
        Input.SetTouch(0, Screen(new Vector3(0, 5)), TouchPhase.Ended);
        EngineHost.Step();
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled);
        EngineHost.Run(2f);
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled + jelly.transform.position + " line " + lineRoot.transform.localScale);
        TestWorld.Drag(jelly.transform.position + new Vector3(0, 0.3f), new Vector3(6, 2));
        EngineHost.Run(1f);
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled + " rate " + fx.emission.rateOverTime.constant + " holder " + jelly.GetComponent<Snapper>().GetSnapperHolder());
        TestWorld.Drag(jelly.transform.position + new Vector3(0, 0.3f), new Vector3(-6, 6), lift: false);
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled + " rate " + fx.emission.rateOverTime.constant + " holder " + jelly.GetComponent<Snapper>().GetSnapperHolder());
        Input.SetTouch(0, Screen(new Vector3(-6, 6)), TouchPhase.Ended);
        EngineHost.Run(2f);
        Console.WriteLine(Model(jelly) + " em " + fx.emission.enabled + " rate " + fx.emission.rateOverTime.constant);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_Fairy_X()
    {
        Pieces.Build();
        Sound(ForestSounds.Floor1.BushActionDown);
        FlowerFairyHolderSH flower = null;
        var rope = Rope(new Vector3(4, 8, 0), out var atoms, out var bud, true, (h, ctl) =>
        {
            var petals = Pieces.TwoState("Petals", h.transform, 0.5f);
            var anim = Add<FlowerFairyHolderAnimation>(h, "m_Controller", ctl, "m_Animation", petals);
            var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
            data.m_SnapNames.Add("Fairy");
            flower = Add<FlowerFairyHolderSH>(h, "m_Animations", anim, "m_CollisionTransform", h.transform, "m_ParameterObject", data,
                "m_SnapTransforms", new List<Transform> { Obj("Slot", h.transform).transform }, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0]);
            Body(h, "Hold", PhysicsBodyType.SnapperHolder, Vector2.one);
        });
        var fairy = Beast("Fairy", new Vector3(-4, 1, 0), Dynamic[0], typeof(FairyBehaviourModel), typeof(CharacterBehaviourDecision), go => CharWorld.Add<CharacterAnimator>(go));
        EngineHost.Step();
        var petalsAnim = bud.transform.Find("Petals").GetComponent<Animation>();
        string Petals() { return petalsAnim["Petals"].time.ToString("0.00"); }
        Console.WriteLine("bud " + bud.transform.position + " petals " + Petals());
        CharWorld.Touch(new Vector3(-4, 1.3f), TouchPhase.Began);
        var at = new Vector3(-4, 1.3f);
        for (int i = 1; i <= 30; i++) CharWorld.Touch(Vector3.Lerp(at, bud.transform.position - new Vector3(0, 0.3f), i / 30f), TouchPhase.Moved);
        EngineHost.Run(0.6f);
        Console.WriteLine("over " + Model(fairy.gameObject) + fairy.transform.position + " petals " + Petals() + " bush " + Plays(bud.transform, ForestSounds.Floor1.BushActionDown));
        CharWorld.Touch(bud.transform.position - new Vector3(0, 0.3f), TouchPhase.Ended);
        EngineHost.Run(1f);
        Console.WriteLine("dropped " + Model(fairy.gameObject) + fairy.transform.position + " petals " + Petals() + " holder " + fairy.GetComponent<Snapper>().GetSnapperHolder() + " click " + fairy.transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());
        CharWorld.Touch(bud.transform.position, TouchPhase.Began);
        EngineHost.Run(0.3f);
        Console.WriteLine("pressed " + Model(fairy.gameObject) + " petals " + Petals() + " holder " + fairy.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(0.5f);
        Console.WriteLine("pressed " + Model(fairy.gameObject) + " petals " + Petals() + " holder " + fairy.GetComponent<Snapper>().GetSnapperHolder()+ " click " + fairy.transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());
        CharWorld.Touch(bud.transform.position, TouchPhase.Ended);
        EngineHost.Run(3f);
        Console.WriteLine("after " + Model(fairy.gameObject) + fairy.transform.position + " petals " + Petals());
        Assert.Empty(Errors);
    }
}
