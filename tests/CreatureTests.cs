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
    /// <summary>TestWorld plus the managers the creature scenes hold: dragon registry, particles, play-area marker.</summary>
    public static void Build(Action<GameObject> extra = null)
    {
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

    /// <summary>A creature prefab's root: behaviour (fields set before waking), DynamicObject, DynamicPosition, a Click body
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
        Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
        go.SetActive(true);
        return go;
    }

    public static int Shown(Transform[] ts) { return Array.FindIndex(ts, x => x.gameObject.activeSelf); }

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
    public GameObject Ball, Gate, Cup;
    public PandoraBallNumberTable Table;
    public PandoraCupInstanceCreator Creator;
    public Transform[] Left, Right, Stickers;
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
        Stickers = Pieces.Children("Sticker", cup.transform, 3);
        Add<PandoraCupStickers>(cup, "m_Stickers", Stickers);
        var rays = Obj("Rays", cup.transform);
        Obj("Particles", cup.transform).AddComponent<ParticleSystem>();
        Add<PandoraCupAnimator>(cup, "m_FlyAnimation", Pieces.Anim(cup, "CupIdle", "CupFly"), "m_CupParticles", cup.transform.Find("Particles"),
            "m_CupRays", rays.transform);
        Cup = cup;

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
}
