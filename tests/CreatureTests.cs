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
        // Seed 7 is set before anything is built, so random draws such as the table's maximum (2
        // to 6) repeat on every run and the counts in the tests hold.
        UnityEngine.Random.InitState(7);
        TestWorld.Build(root =>
        {
            var t = root.transform;
            // The tests read the auto-flyer and standing lists of this registry through
            // ColorDragonLogic.Instance, so every creature scene needs it.
            Add<ColorDragonLogic>(Obj("ColorDragonLogic", t));
            // Every ParticleType value gets an entry pointing at the same one-ParticleSystem
            // prefab, so any effect a component asks the ParticleManager for has data behind it.
            var data = ScriptableObject.CreateInstance<DataParticleManager>();
            var fx = EngineHost.CreatePrefab("Fx");
            fx.AddComponent<ParticleSystem>();
            foreach (ParticleType p in Enum.GetValues(typeof(ParticleType)))
                data.m_Particles.Add(new EffectData { m_EffectType = p, m_Prefab = fx });
            Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", data);
            // The caller's pieces are built last, inside the same callback, so they can use the
            // managers added above and the floors TestWorld made.
            extra?.Invoke(root);
        });
    }

    /// <summary>
    /// Adds an Animation with one looping 0.5 s clip per name, registered under that name; the
    /// first name becomes the default clip, and with no names there is none.
    /// </summary>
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
        // The clip keeps the default wrap mode, unlike Anim's looping ones, and `length` sets how
        // long the controller's state takes; the cup creator's flight uses 3 s.
        var go = Obj(name, parent);
        var a = go.AddComponent<Animation>();
        a.AddClip(new AnimationClip(name, length), name);
        a.clip = a.GetClip(name);
        return Add<OptiTwoStateAnimationController>(go, "m_Animation", a);
    }

    public static PhysicsSingleCircle Circle(string name, Transform parent, Vector3 at, float radius, PhysicsBodyType type, GameObject root = null)
    {
        // The root defaults to the circle's own object; the ball passes itself so its collision
        // circle belongs to the ball and not to a child.
        var go = Obj(name, parent);
        go.transform.position = at;
        return Add<PhysicsSingleCircle>(go, "m_BodyType", type, "m_Radius", radius, "m_Root", root ?? go);
    }

    /// <summary>
    /// Makes an object `name` with `count` children named name0, name1 and so on, returned in index
    /// order; in the score tables child i stands for the number i.
    /// </summary>
    public static Transform[] Children(string name, Transform parent, int count)
    {
        var p = Obj(name, parent).transform;
        return Enumerable.Range(0, count).Select(i => Obj(name + i, p).transform).ToArray();
    }

    /// <summary>A creature prefab's root: behaviour (fields set before waking), DynamicObject, DynamicPosition, a Snapper, a Click body
    /// and the Rotator/Model children the leviathan family moves.</summary>
    public static GameObject Creature(string name, Vector3 at, Type behaviour, params object[] fields)
    {
        // The object stays inactive while components are added and their fields set; Unity wakes
        // components only when the object is activated at the end, so the behaviour starts with
        // its fields already in place.
        var go = new GameObject(name);
        go.SetActive(false);
        // Parenting with worldPositionStays false and setting the position afterwards puts the
        // creature at `at` in world space whatever the parent's transform.
        go.transform.SetParent(Dynamic[0], false);
        go.transform.position = at;
        var rot = Obj("Rotator", go.transform);
        var model = Obj("Model", rot.transform);
        var b = go.AddComponent(behaviour);
        // The Rotator and Model fields are only passed to LeviathanInertionBehaviourModel and its
        // subclasses (the `is` check); other behaviours get the caller's fields alone.
        var all = new List<object> { "m_ModelTransform", model.transform, "m_RotatorTransform", rot.transform };
        if (!(b is LeviathanInertionBehaviourModel)) all.Clear();
        all.AddRange(fields);
        // Fields come as name, value pairs; a trailing name with no value is skipped by the i + 1
        // bound, and a name given twice ends with its later value.
        for (int i = 0; i + 1 < all.Count; i += 2) Set(b, (string)all[i], all[i + 1]);
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        // A 1 by 1 Click body is what a finger touch finds, so every creature built here can be
        // dragged.
        Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The capsule object sits at the midpoint of `a` and `b`, with end children A and B at those
    /// world points; for example ends (-3, 6.5) and (3, 6.5) with radius 1.5 cover y from 5 to 8.
    /// </summary>
    public static PhysicsCapsule Capsule(string name, Transform parent, Vector3 a, Vector3 b, float radius, PhysicsBodyType type)
    {
        var go = Obj(name, parent);
        go.transform.position = (a + b) / 2;
        var ea = Obj("A", go.transform); ea.transform.position = a;
        var eb = Obj("B", go.transform); eb.transform.position = b;
        return Add<PhysicsCapsule>(go, "m_BodyType", type, "m_Radius", radius, "m_AObject", ea, "m_BObject", eb);
    }

    /// <summary>
    /// Returns the index of the first active object, or -1 when none is active; because a table
    /// shows number i by activating child i, the result reads as the score shown.
    /// </summary>
    public static int Shown(Transform[] ts) { return Array.FindIndex(ts, x => x.gameObject.activeSelf); }

    /// <summary>Moves a finger that is already down from one world point to another over `frames` frames.</summary>
    public static void Move(int finger, Vector3 from, Vector3 to, int frames = 20)
    {
        // The loop starts at 1, so the first frame is already one step along; with 20 frames from
        // (0, 0) to (2, 0) the first touch is at (0.1, 0) and the last exactly at `to`. No Began
        // is sent, so the finger must already be down.
        for (int i = 1; i <= frames; i++)
        {
            Input.SetTouch(finger, Screen(Vector3.Lerp(from, to, (float)i / frames)), TouchPhase.Moved);
            EngineHost.Step();
        }
    }

    /// <summary>A finger that moves by `step` world units each frame and is lifted while still moving (a throw).</summary>
    public static void Throw(Vector3 from, Vector3 step, int frames)
    {
        // Example: from (-3, 4) with step (0.4, 0) over 8 frames the finger ends at (0.2, 4); the
        // whole throw takes 10 engine steps (Began, 8 Moved, Ended).
        Input.SetTouch(0, Screen(from), TouchPhase.Began);
        EngineHost.Step();
        for (int i = 1; i <= frames; i++)
        {
            Input.SetTouch(0, Screen(from + step * i), TouchPhase.Moved);
            EngineHost.Step();
        }
        // The finger is lifted at the last moved point with no stationary frame between, so the
        // release comes straight after a frame of motion.
        Input.SetTouch(0, Screen(from + step * frames), TouchPhase.Ended);
        EngineHost.Step();
    }
}

/// <summary>The Pandora football pitch: ball, play area, start and exit points, a right gate, the table and the cup creator.</summary>
internal class Pitch
{
    /// <summary>
    /// Ball and Gate are the live objects; Left and Right are the ten digit objects of each score,
    /// and Destination is where a flying cup is placed, so its child count is the number of cups in
    /// flight.
    /// </summary>
    public GameObject Ball, Gate;
    public PandoraBallNumberTable Table;
    public PandoraCupInstanceCreator Creator;
    public Transform[] Left, Right;
    public Transform Destination;

    public Pitch(Vector3 ballAt, Vector3 gateAt)
    {
        // Every piece of the pitch hangs under the first floor, except the ball, which goes under
        // the first dynamic layer.
        var world = Floors[0];
        // The play area carries the no-return marker; in the gong test the ball starts at x 15, on
        // the exit point, and is expected to fly back to the start point after landing.
        var area = Body(Obj("PlayArea", world), "Area", PhysicsBodyType.Others, new Vector2(20, 10), new Vector2(0, 5));
        area.gameObject.AddComponent<PandoraBallNoReturnMarker>();
        // Start sits at (-4, 5) and Exit at (15, 5); the tests expect the ball back within a unit
        // of (-4, 5) and the model "Exit" once the cup flies.
        foreach (var (n, x) in new[] { ("Start", -4f), ("Exit", 15f) })
        {
            var m = Obj(n, world);
            m.transform.position = new Vector3(x, 5, 0);
            m.AddComponent<ColorDragonCallBase>();
            if (n == "Start") m.AddComponent<PandoraBallStartMarker>(); else m.AddComponent<PandoraBallExitMarker>();
        }

        // The cup prefab has a Click body so it can be taken, three stickers and an animator whose
        // default clip is CupIdle, with CupFly as the second clip.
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
        // The creator sits at (0, 6); cups it makes are parented to the CupDestination child.
        creatorGo.transform.position = new Vector3(0, 6, 0);
        Destination = Obj("CupDestination", creatorGo.transform).transform;
        var confetti = Obj("Confetti", creatorGo.transform);
        Obj("Bits", confetti.transform).AddComponent<ParticleSystem>();
        // The 3 s CupFlight controller sets how long a cup flies: the counter test runs 4 s and
        // expects the cup gone and the ball on its way back.
        Creator = Add<PandoraCupInstanceCreator>(creatorGo, "m_PossibleObjectsToCreate", new List<GameObject> { cup }, "m_Destination", Destination,
            "m_Animation", Pieces.TwoState("CupFlight", creatorGo.transform, 3f), "m_Confetti", confetti.transform,
            "m_GoalAnimations", new[] { Pieces.Anim(Obj("NetAnimR", creatorGo.transform), "GoalR"), Pieces.Anim(Obj("NetAnimL", creatorGo.transform), "GoalL") });
        // Ten digit objects per side let the table show any score from 0 to 9.
        Left = Pieces.Children("L", tableGo.transform, 10);
        Right = Pieces.Children("R", tableGo.transform, 10);
        Table = Add<PandoraBallNumberTable>(tableGo, "m_LeftNumbers", Left, "m_RightNumbers", Right,
            "m_LeftAnimation", Pieces.TwoState("LeftNumber", tableGo.transform), "m_RightAnimation", Pieces.TwoState("RightNumber", tableGo.transform),
            "m_LeftParticles", Obj("LP", tableGo.transform).transform, "m_RightParticles", Obj("RP", tableGo.transform).transform,
            "m_LeftHub", Obj("LHub", tableGo.transform).transform, "m_RightHub", Obj("RHub", tableGo.transform).transform,
            "m_LeftNet", Obj("LNet", tableGo.transform).transform, "m_RightNet", Obj("RNet", tableGo.transform).transform,
            "m_Spectators", Obj("Spectators", tableGo.transform).transform, "m_Creator", Creator);
        // The table was given the creator when it was added, and the creator gets the table only
        // now, since the two refer to each other and the table did not exist yet when the creator
        // was added.
        Set(Creator, "m_NumberTable", Table);

        // The gate is a 0.7-radius BallCollider circle; its collider marker's PositiveX is what
        // the gate theory toggles, and the gates marker credits goals to the right side of the
        // table.
        Gate = Pieces.Circle("RightGate", world, gateAt, 0.7f, PhysicsBodyType.BallCollider).gameObject;
        Gate.AddComponent<PandoraBallColliderMarker>();
        Add<PandoraBallGatesMarker>(Gate, "m_Table", Table, "m_Right", true);

        // The ball is built inactive for the same reason as Creature: its components wake only
        // once every field is set.
        Ball = new GameObject("Ball");
        Ball.SetActive(false);
        Ball.transform.SetParent(Dynamic[0], false);
        Ball.transform.position = ballAt;
        var rot = Obj("Rot", Ball.transform);
        var wings = Obj("Wings", rot.transform);
        // The 0.3-radius collision circle has type Undefined and the Ball as its root; the
        // BallIdle and BallFly clips live on the Rot child, which the behaviour model drives.
        Add<PandoraBallBehaviourModel>(Ball, "m_Rot", rot.transform, "m_Wings", wings.transform, "m_FlyAnimation", Pieces.Anim(rot, "BallIdle", "BallFly"),
            "m_IdleName", "BallIdle", "m_FlyName", "BallFly",
            "m_BallPhysicsBody", Pieces.Circle("Collision", Ball.transform, ballAt, 0.3f, PhysicsBodyType.Undefined, Ball));
        Add<DynamicObject>(Ball, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        Ball.AddComponent<DynamicPosition>();
        Ball.AddComponent<PandoraBallMount>();
        // The ball's Click body is 0.6 by 0.6, smaller than a creature's.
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
        // Ball at (-3, 4) and the right gate at (1, 4.6); one step lets every component start
        // before the first assertion.
        Pieces.Build(r => p = new Pitch(new Vector3(-3, 4, 0), new Vector3(1, 4.6f, 0)));
        EngineHost.Step();
        // Shown returning 0 means digit 0 is lit: the right score starts at nought.
        Assert.Equal(0, Pieces.Shown(p.Right));

        // The throw ends at (0.2, 4) still moving 0.4 units a frame toward the gate, and the
        // release puts the ball into its fly placement model.
        Pieces.Throw(new Vector3(-3, 4), new Vector3(0.4f, 0, 0), 8);
        Assert.IsType<PandoraBallFlyPlacementModel>(p.Ball.GetComponent<BehaviourModelBase>().GetCurModel());
        EngineHost.Run(1f);
        Assert.Equal(1, Pieces.Shown(p.Right));
        Assert.Equal(0, Pieces.Shown(p.Left));

        // Goals up to the drawn maximum (2 to 6) fly a cup in with the first sticker; 1.5 s later the ball leaves the pitch.
        var gate = p.Gate.GetComponent<PandoraBallGatesMarker>();
        // Each hit is followed by 0.6 s for the table to react, and the loop stops at the first
        // cup under Destination; with the thrown goal that allows up to 6 goals, the top of the 2
        // to 6 range.
        for (int goals = 1; goals < 6 && p.Destination.childCount == 0; goals++) { gate.HitMade(); EngineHost.Run(0.6f); }
        Assert.Equal(1, p.Destination.childCount);
        var cup = p.Destination.GetChild(0).gameObject;
        // The first cup shows sticker 0.
        Assert.Equal(0, Pieces.Shown(Get<Transform[]>(cup.GetComponent<PandoraCupStickers>(), "m_Stickers")));
        Assert.True(cup.GetComponent<Animation>().IsPlaying("CupFly"));
        // The last loop pass ran 0.6 s after the cup appeared, so with this 1 s the ball has had
        // 1.6 s, past the 1.5 s after which it should leave the pitch.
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
        // The comparison uses Unity's overloaded equality, which treats a destroyed object as
        // null, so this checks the cup was not destroyed.
        Assert.True(cup != null, "a taken cup stays in the world");
        // Errors holds the errors logged during the test; every test ends by expecting none.
        Assert.Empty(Errors);
    }

    /// <summary>
    /// Builds the same pitch as the first test, with the ball at (-3, 4) and the gate at (1, 4.6),
    /// and steps once so every component has started.
    /// </summary>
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
        // The inertia is set before the Gravity model is made, so the new model starts from it;
        // this is the order a release after a drag uses.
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
        // The ball starts at (0.05, 4.7), about 0.955 from the gate centre, less than the 0.3 +
        // 0.7 radius sum, so it already overlaps the gate edge and meets it in the first steps.
        p.Ball.transform.position = new Vector3(0.05f, 4.7f, 0);
        Fly(p.Ball, new Vector2(vx, 0));
        bool back = false;
        // In 40 steps a bounce shows as a negative x inertia in any frame the ball is in its fly
        // model; one such frame is enough, as the flag is OR-ed in.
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
        // The maximum is the private drawn value, read through the reflection helper; seed 7 fixes
        // which value it is.
        int max = Get<int>(p.Table, "m_Maximum");
        Assert.InRange(max, 2, 6);
        // Two goals past the maximum test the cap: with a maximum of 4, six left goals still show
        // 4, and the right goal made after the match is over stays uncounted.
        for (int i = 0; i < max + 2; i++) p.Table.AddGoal(false);
        p.Table.AddGoal(true);
        EngineHost.Run(1f);
        Assert.Equal(max, Pieces.Shown(p.Left));
        Assert.Equal(0, Pieces.Shown(p.Right));

        // Saving a finished match hands back (0, 0) and turns the left digits off again, so a
        // reload starts a fresh match.
        var saved = (DoubleIntMicroSaveData)p.Table.GetState();
        Assert.Equal((0, 0), (saved.Value1, saved.Value2));
        Assert.Equal(0, Pieces.Shown(p.Left));

        // Loaded scores of 5 and 1 are above a maximum drawn below 6, so the table raises its
        // maximum to at least 6 and keeps showing 5.
        p.Table.ApplyState(new DoubleIntMicroSaveData { Value1 = 5, Value2 = 1 });
        Assert.True(Get<int>(p.Table, "m_Maximum") >= 6);
        Assert.Equal(5, Pieces.Shown(p.Left));
        // A loaded left score of 9 is expected to show as 0, the same as a cleared table.
        p.Table.ApplyState(new DoubleIntMicroSaveData { Value1 = 9, Value2 = 0 });
        Assert.Equal(0, Pieces.Shown(p.Left));
        Assert.Empty(Errors);
    }

    [Fact]
    public void J23_OneCupAtATime_EachWithTheNextSticker_FlightEndReturnsBall_CounterSaved()
    {
        var p = PitchScene();
        // The second call comes while the first cup is still flying and must add nothing.
        p.Creator.CreateCupIfPossible();
        p.Creator.CreateCupIfPossible();
        Assert.Equal(1, p.Destination.childCount);
        EngineHost.Run(4f);     // the 3 s flight ends: the cup goes, the ball comes back
        Assert.Equal(0, p.Destination.childCount);
        Assert.Equal("AutoFly", Model(p.Ball));

        // With one cup already made, the next cup shows sticker index 1.
        p.Creator.CreateCupIfPossible();
        var cup = p.Destination.GetChild(0);
        Assert.Equal(1, Pieces.Shown(Get<Transform[]>(cup.GetComponent<PandoraCupStickers>(), "m_Stickers")));
        p.Creator.PreSave();    // a flying cup is not saved
        EngineHost.Step();
        Assert.Equal(0, p.Destination.childCount);
        EngineHost.Run(2f);     // the flight has ended: the ball stays on its way back, not sent out
        Assert.Equal("AutoFly", Model(p.Ball));
        // The counter is 2: both cups count, including the one PreSave removed.
        Assert.Equal(2, ((IntMicroSaveData)p.Creator.GetState()).ValueI);

        // With a loaded count of 4 and three stickers the next cup shows index 1, the same index
        // the count of 1 gave above.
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
            // The ball starts at (15, 4), on the exit point's x; the gong stands at (6, 3) and the
            // single watchers' zone is a 0.5 circle at (-8, 6).
            p = new Pitch(new Vector3(15, 4, 0), new Vector3(1, 4.6f, 0));
            var g = Obj("Gong", Floors[0]);
            g.transform.position = new Vector3(6, 3, 0);
            var zone = Pieces.Circle("Watchers", Floors[0], new Vector3(-8, 6, 0), 0.5f, PhysicsBodyType.Others);
            // Empty stand calls leave only the watchers' zone and the ball for the gong to act on.
            gong = Add<PandoraGongCall>(g, "m_StandCalls", new ColorDragonStandCall[0], "m_WatchersZones", new PhysicsBody[] { zone },
                "m_NumberTable", p.Table, "m_Animation", Pieces.Anim(g, "GongRun"));
            Body(g, "Click", PhysicsBodyType.Click, Vector2.one);
        });
        EngineHost.Step();
        // Zero inertia lets the ball simply drop where it is; 2 s later it is expected in AutoFly,
        // flying back.
        Fly(p.Ball, Vector2.zero);
        EngineHost.Run(2f);
        Assert.Equal("AutoFly", Model(p.Ball));
        // 20 s more cover the flight back; the check allows a unit of distance from the start
        // point (-4, 5).
        EngineHost.Run(20f);
        Assert.True(Vector2.Distance(p.Ball.transform.position, new Vector2(-4, 5)) < 1f, "back at the start point");

        // A hovering creature (registered as an auto flyer) and the ball answer the gong.
        var flyer = Pieces.Creature("Flyer", new Vector3(10, 4, 0), typeof(LeviathanInertionBehaviourModel));
        flyer.GetComponent<BehaviourModelBase>().CreatePlacementModel("Idle", string.Empty);
        p.Ball.transform.position = new Vector3(12, 4, 0);
        // Pressing plays the gong's GongRun clip at once; the release that follows is what sends
        // the flyers and the ball off.
        Input.SetTouch(0, Screen(gong.transform.position), TouchPhase.Began);
        EngineHost.Step();
        Assert.True(gong.GetComponent<Animation>().IsPlaying("GongRun"));
        Input.SetTouch(0, Screen(gong.transform.position), TouchPhase.Ended);
        EngineHost.Step();
        Assert.Equal("AutoFly", Model(flyer));
        Assert.Equal("AutoFly", Model(p.Ball));
        // 30 s is long enough for the flyer to cross from x 10 to the zone at x -8.
        EngineHost.Run(30f);
        Assert.True(Vector2.Distance(flyer.transform.position, new Vector2(-8, 6)) < 1f, "the flyer waits in the watchers' zone");
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J24 other creatures

    [Fact]
    public void J24_ThrownLeviathanCoastsOnItsThrowThenHoversAsAnAutoFlyer()
    {
        Pieces.Build();
        // A Leviathan-family behaviour gets the Rotator and Model fields from Creature.
        var c = Pieces.Creature("Leviathan", new Vector3(-4, 4, 0), typeof(LeviathanInertionBehaviourModel));
        EngineHost.Step();
        // Eight frames of (0.2, 0.05) take the finger from (-4, 4) to (-2.4, 4.4), and the release
        // puts the creature in its inertia gravity model.
        Pieces.Throw(new Vector3(-4, 4), new Vector3(0.2f, 0.05f, 0), 8);
        Assert.IsType<LeviathanInertionGravityPlacementModel>(c.GetComponent<BehaviourModelBase>().GetCurModel());
        // x0 is taken right after the release, so the half-unit checked below is drift after the
        // throw, not the drag itself.
        float x0 = c.transform.position.x;
        EngineHost.Run(5f);
        Assert.Equal("Idle", Model(c));
        Assert.True(c.transform.position.x > x0 + 0.5f, "it drifted on along the throw");
        Assert.True(c.transform.position.y > 3f, "it stays up in the air");
        Assert.Contains(c.GetComponent<BehaviourModelBase>(), ColorDragonLogic.Instance.GetAutoFlyDragons());
        var model = c.transform.Find("Rotator/Model");
        // Distinct local heights of the model over 30 frames: more than 10 different values shows
        // it is moving, not sitting still.
        var bob = new HashSet<float>();
        for (int i = 0; i < 30; i++) { EngineHost.Step(); bob.Add(model.localPosition.y); }
        Assert.True(bob.Count > 10, "the model bobs while hovering");
        Assert.Empty(Errors);
    }

    static GameObject Brom(out SnapperHolder seat)
    {
        // The seat is built inactive and parented into the creature only afterwards, so the
        // creature can get the controller and seat as fields before the seat's own components
        // wake.
        var seatGo = new GameObject("Seat");
        seatGo.SetActive(false);
        var anim = Pieces.Anim(seatGo, "Brom_Passive", "Brom_Active");
        var ctl = Add<BromAnimController>(seatGo, "m_Anim", anim, "m_AnimPrefix", "Brom");
        var slot = Obj("Slot", seatGo.transform);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapNames.Add("Girl");
        data.m_StateName = new[] { "BromRide" };
        // The one slot is used as snap point, model and rotation transform at once; the holder
        // takes objects named Girl in the BromRide pose.
        seat = Add<BromSnapperHolder>(seatGo, "m_SnapTransforms", new List<Transform> { slot.transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", data, "m_Model", slot.transform, "m_Rot", slot.transform,
            "m_SnapParticles", new ParticleSystem[0]);
        // The creature starts at (0, 1.5), the point the drag below picks it up from.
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
        // The finger stays down at (3, 6), so the drag model is checked before the release.
        TestWorld.Drag(new Vector3(0, 1.5f), new Vector3(3, 6), lift: false);
        Assert.IsType<BromDragPlacementModel>(bm.GetCurModel());
        Input.SetTouch(0, Screen(new Vector3(3, 6)), TouchPhase.Ended);
        EngineHost.Step();
        Assert.IsType<BromPostDragPlacementModel>(bm.GetCurModel());
        EngineHost.Run(3f);
        Assert.IsType<BromIdleGroundPlacementModel>(bm.GetCurModel());
        // After 3 s on the ground model the creature is within 0.6 of y 1.
        Assert.Equal(1f, brom.transform.position.y, 0.6f);

        // The rider is a CharWorld character made at (3, 1.5) the way object creators make one,
        // then moved under the first dynamic layer.
        var rider = ObjectInstanceCreator.StaticCreateObject(CharWorld.Prefab(CharWorld.Data()), new Vector3(3, 1.5f, 0), Quaternion.identity, 1f);
        rider.transform.SetParent(Dynamic[0], true);
        EngineHost.Step();
        Assert.True(seat.CanSnap(rider.GetComponent<Snapper>()));
        seat.Snap(rider.GetComponent<Snapper>());
        EngineHost.Run(3f);
        Assert.IsType<BromWorkingIdlePlacementModel>(bm.GetCurModel());
        Assert.True(brom.GetComponentInChildren<Animation>().IsPlaying("Brom_Active"));
        // DeltaAngle maps the Rotator's stored angle into -180 to 180, so a stored 345 degrees
        // reads as the expected -15.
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
        // m_DownDistance 1 and m_Interval 1 set the idle bob checked at the end: down to local y
        // -1 and back to 0.
        var spider = Pieces.Creature("Spider", new Vector3(5, 8, 0), typeof(SpiderDynamicBehaviourModel), "m_DownDistance", 1f, "m_Interval", 1f);
        // Parented keeping its world place, the spider sits at local (0, 0) under the branch at
        // (5, 8).
        spider.transform.SetParent(anchor.transform, true);
        EngineHost.Step();
        TestWorld.Drag(new Vector3(5, 8), new Vector3(5, 2), lift: false);
        Assert.Equal(4f, spider.transform.position.y, 0.2f);    // 2 free units, then the square root of the other 4
        Input.SetTouch(0, Screen(new Vector3(5, 2)), TouchPhase.Ended);
        EngineHost.Step();
        // The spider hangs back under the branch after the release, not under the dynamic layer
        // the drag used.
        Assert.Same(anchor.transform, spider.transform.parent);
        Assert.IsType<SpiderReturnPlacementModel>(spider.GetComponent<BehaviourModelBase>().GetCurModel());
        // 1.1 s gives the return model time to finish and hand over to the idle model.
        EngineHost.Run(1.1f);
        Assert.IsType<SpiderIdlePlacementModel>(spider.GetComponent<BehaviourModelBase>().GetCurModel());
        var ys = new List<float>();
        // 150 frames of local height: the lowest must be -1, the down distance, and the last 0,
        // back at the anchor.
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
            // Three bugs sit at local x 0, 0.2 and 0.4; these are the home points they must be
            // back at after returning.
            for (int i = 0; i < 3; i++)
            {
                var bug = Obj("Bug" + i, h.transform);
                bug.transform.localPosition = new Vector3(i * 0.2f, 0, 0);
                Add<RandomZigZagEntityWithAnimation>(bug, "m_Speed", 0.05f, "m_InertionV", 0.5f, "m_InertionNormalization", 0.02f,
                    "m_IterationsChangeTime", 50, "m_AnimationTransform", Obj("Wings", bug.transform).transform);
            }
            // The air capsule runs from (-3, 6.5) to (3, 6.5) with radius 1.5, covering y 5 to 8;
            // the land capsule is a small one near the hub at (0, 5). Returns wait 1 s and move at
            // speed 2.
            hub = Add<RandomZigZagReturnHub>(h, "m_PhysicsBody", Pieces.Capsule("Air", h.transform, new Vector3(-3, 6.5f), new Vector3(3, 6.5f), 1.5f, PhysicsBodyType.Undefined),
                "m_PhysicsBodyLand", Pieces.Capsule("Land", h.transform, new Vector3(0, 5), new Vector3(0.4f, 5), 0.3f, PhysicsBodyType.Undefined),
                "m_ReturnDelay", 1f, "m_ReturnSpeed", 2f, "m_FliesSound", new SoundType("Flies"));
            pine = Obj("Pine", Floors[0]);
            // The pine starts inactive; turning it on switches the bugs to flying in the air
            // capsule, and turning it off sends them home after the delay.
            pine.SetActive(false);
            Add<PandoraPineBugs>(pine, "m_Hub", hub);

            spot = Obj("BirdsSpot", Floors[0]);
            spot.transform.position = new Vector3(-6, 8, 0);
            var bird = EngineHost.CreatePrefab("Bird");
            // Each bird has eight direction children, each with two sprites and a renderer; only
            // one direction is expected to show at a time.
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
        // Half a second runs with the pine off first, so the bugs are checked to start from rest.
        EngineHost.Run(0.5f);
        pine.SetActive(true);
        EngineHost.Run(3f);
        var air = hub.GetBody();
        Assert.Equal("Air", air.name);
        foreach (var b in bugs)
        {
            Assert.True(b.transform.Find("Wings").gameObject.activeSelf);
            // The y bounds add 0.1 of slack to the capsule's 5 to 8 span.
            Assert.InRange(b.transform.position.y, 4.9f, 8.1f);   // inside the air capsule
        }
        pine.SetActive(false);
        // 5 s covers the 1 s return delay plus the flight home.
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
            // Birds circle their spot: each is more than 0.01 but no more than 2 from it.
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
        // Every step below passes this dt, so both frame rates simulate the same number of
        // seconds.
        float dt = 1f / fps;
        Pieces.Build();
        var rocker = new GameObject("Rocker");
        Pieces.Anim(rocker, "Rock");
        // The bed gets the rocker's Animation as a field before the rocker is moved under it.
        var bed = Pieces.Creature("BabyBed", new Vector3(-5, 1.5f, 0), typeof(BabyBedBehaviourModel), "m_Animation", rocker.GetComponent<Animation>());
        rocker.transform.SetParent(bed.transform, false);
        var mobile = Obj("Mobile", Floors[0]);
        mobile.transform.position = new Vector3(4, 6, 0);
        var rotor = Obj("Rotor", mobile.transform).transform;
        Body(mobile, "Click", PhysicsBodyType.Click, new Vector2(6, 1));
        Add<BabyBedToys>(mobile, "m_Rotator", rotor, "m_Sound", new SoundType("Mobile"));
        EngineHost.Step(dt);
        // Rock is started before the drag so the test can see the drag stop it and the landing
        // start it again.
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
        // fps/4 frames of 12 × dt each cover 3 units in 0.25 s: at 60 fps that is 15 frames of
        // 0.2, at 120 fps 30 frames of 0.1; the release repeats the same end point.
        for (int i = 1; i <= fps / 4; i++) { Input.SetTouch(0, Screen(from + new Vector3(12f * dt * i, 0, 0)), TouchPhase.Moved); EngineHost.Step(dt); }
        Input.SetTouch(0, Screen(from + new Vector3(3f, 0, 0)), TouchPhase.Ended);
        EngineHost.Run(0.5f, dt);
        float turned = 0, last = rotor.localEulerAngles.z;
        // The signed frame-to-frame DeltaAngle is summed, so turning past 360 degrees still adds
        // up; the same 60 to 400 degree window must hold at both frame rates.
        for (int i = 0; i < fps / 2; i++) { EngineHost.Step(dt); turned += Mathf.DeltaAngle(last, rotor.localEulerAngles.z); last = rotor.localEulerAngles.z; }
        Assert.InRange(turned, 60f, 400f);
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J25 verlet soft bodies and ropes

    /// <summary>A rope prefab: a pinned top atom and four hanging atoms 0.5 apart, each linked to the one above; its default
    /// state saved with the editor button as the designer does, unless saved is false. A handle (press pins the end atom, drag pulls it).</summary>
    static VerletSystem Rope(Vector3 top, out Transform[] atoms, out GameObject handle, bool standBy = true, Action<GameObject, VerletController> end = null, bool saved = true)
    {
        // The rope is built on a prefab; VerletSystem gets 6 iterations and a small downward
        // gravity, and with no slave systems.
        var prefab = EngineHost.CreatePrefab("Rope");
        prefab.AddComponent<StaticObject>();
        var sys = Add<VerletSystem>(prefab, "m_Iterations", 6, "m_Gravity", new Vector3(0, -0.004f, 0), "m_UseStandBy", standBy,
            "m_SlaveSystems", new VerletSystem[0], "m_DefaultGameState", "");
        var list = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            var a = Obj("Atom" + i, prefab.transform);
            a.transform.localPosition = new Vector3(0, -0.5f * i, 0);
            // Atom 0 is Stable and TransformPositioning, pinned where its transform is; atoms 1 to
            // 4 carry inertia 0.98 and each gets a distance link to the atom above.
            Add<VerletAtom>(a, "Stable", i == 0, "TransformPositioning", i == 0, "m_Inertion", 0.98f);
            if (i > 0) Add<VerletDistanceConstrain>(a, "m_TA", list[i - 1], "m_TB", a.transform);
            list.Add(a.transform);
        }
        // The default state is saved on the prefab before Instantiate, so each copy starts with
        // that saved pose.
        if (saved) sys.SaveDefaultState();
        // With atoms at local -0.5 × i, a rope made at top (0, 8) has atom 4 at (0, 6), which the
        // first rope test checks.
        var rope = UnityEngine.Object.Instantiate(prefab, top, Quaternion.identity);
        rope.transform.SetParent(Floors[0], true);
        atoms = Enumerable.Range(0, 5).Select(i => rope.transform.Find("Atom" + i)).ToArray();

        // The handle is built inactive while its components are set, and sits on atom 4; its
        // controller moves that atom at speed 30, keeping the links.
        handle = new GameObject("Handle");
        handle.SetActive(false);
        handle.transform.SetParent(Floors[0], false);
        handle.transform.position = atoms[4].position;
        var ctl = Add<VerletController>(handle, "m_A", atoms[4].GetComponent<VerletAtom>(), "m_System", rope.GetComponent<VerletSystem>(),
            "m_Speed", 30f, "m_SatisfyConstrains", true, "m_SecondaryLimitation", false);
        // A caller's end callback replaces the plain interactable; the fairy test uses it to turn
        // the rope end into a flower bud.
        if (end == null) Add<VerletInteractableObject>(handle, "m_Controller", ctl); else end(handle, ctl);
        Add<VerletDynamicBehaviourModel>(handle, "m_Origin", rope.transform, "m_Distance", 5f, "m_ControllerTransforms", new Transform[0]);
        Add<DynamicObject>(handle, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        Body(handle, "Click", PhysicsBodyType.Click, Vector2.one * 0.6f);
        handle.SetActive(true);
        return rope.GetComponent<VerletSystem>();
    }

    static float MaxLinkError(Transform[] atoms)
    {
        // The largest gap between a link's length and 0.5 over all links; links of 0.5, 0.55, 0.48
        // and 0.5 give 0.05. It needs at least two atoms, since Max on an empty range throws.
        return Enumerable.Range(1, atoms.Length - 1).Max(i => Mathf.Abs(Vector2.Distance(atoms[i].position, atoms[i - 1].position) - 0.5f));
    }

    [Fact]
    public void J25_GrabbedRopeEndFollowsTheFingerWithLinksKept_ReleasedItSwingsBackHangsAndSleeps()
    {
        Pieces.Build();
        var rope = Rope(new Vector3(0, 8, 0), out var atoms, out var handle);
        EngineHost.Step();
        // The top atom is pinned at (0, 8), so atom 4 hangs four links of 0.5 below it.
        Assert.Equal(new Vector3(0, 6, 0), atoms[4].position);

        // The target (1.2, 6.6) is about 1.84 from the pin, inside the rope's full length of 2, so
        // the end can reach the finger with its links kept.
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
        // Exact equality of positions after a further second shows the rope has gone to sleep.
        Assert.Equal(rest, atoms[4].position);      // asleep: nothing moves any more

        // With no saved default the copy must still start and sit under the floor.
        var fresh = Rope(new Vector3(6, 8, 0), out _, out _, saved: false);     // no default pose saved yet: it starts from its own
        EngineHost.Step();
        Assert.Same(Floors[0], fresh.transform.parent);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J25_ResetRestoresTheSavedPoseAndFreesAPinnedEnd_ShipHookMovesTheRopeEndAndTightensItByDistance()
    {
        Pieces.Build();
        // Standby is off here, so the rope keeps simulating while it hangs.
        var rope = Rope(new Vector3(0, 8, 0), out var atoms, out var handle, standBy: false);
        var ship = Obj("ShipHook", Floors[0]); ship.transform.position = new Vector3(0, 8, 0);
        var platform = Obj("PlatformHook", Floors[0]); platform.transform.position = new Vector3(3, 8, 0);
        var knot = Obj("Knot", platform.transform);
        var hook = Add<ShipHook>(Obj("Hook", Floors[0]), "m_System", rope, "m_Target", atoms[0], "m_ShipHook", ship.transform,
            "m_PlatformHook", platform.transform, "m_PlatformKnot", knot.transform);
        EngineHost.Step();
        // Moored at the ship hook: after 1 s every link length multiplier is 0.25 and the platform
        // knot is hidden.
        hook.SetHookOnPlatform(false, true);
        EngineHost.Run(1f);
        var links = rope.GetComponentsInChildren<VerletDistanceConstrain>();
        Assert.All(links, c => Assert.Equal(0.25f, c.m_DistanceMul));     // moored at the ship: a short rope
        Assert.False(knot.activeSelf);

        // Switching to the platform hook at (3, 8): the knot is still hidden at 0.5 s, shows by
        // 1.2 s, and by then the top atom sits on the hook at full-length links.
        hook.SetHookOnPlatform(true, false);
        EngineHost.Run(0.5f);
        Assert.False(knot.activeSelf);
        EngineHost.Run(0.7f);
        Assert.True(knot.activeSelf);
        Assert.Equal(new Vector3(3, 8, 0), atoms[0].position);
        Assert.All(links, c => Assert.Equal(1f, c.m_DistanceMul));
        EngineHost.Run(5f);
        // With full links the end hangs about 2 below the platform hook, near (3, 6).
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
        // The saved pose puts atom 4 at local (0, -2), straight under the pin.
        Assert.True(Vector3.Distance(new Vector3(0, -2, 0), atoms[4].localPosition) < 0.05f, "back in the saved pose");
        Assert.Empty(Errors);
    }

    // ---------------------------------------------------------------- J24 eagle, harpy, horse, parrot, fairy, worm, jelly, snakes

    /// <summary>CharWorld's character prefab with the creature's own behaviour model, decision set and animator in place of a
    /// girl's (and its own character class if given), created at `at` under `parent` as the object creators do.</summary>
    static CharacterBase Beast(string name, Vector3 at, Transform parent, Type model, Type decision, Action<GameObject> setup, Type character = null)
    {
        var data = CharWorld.Data();
        var go = CharWorld.Prefab(data, false, name, decisions: false);
        // The character prefab's own behaviour model and animator are removed first;
        // allowDestroyingAssets is true because the prefab may be an asset.
        UnityEngine.Object.DestroyImmediate(go.GetComponent<CharacterBehaviourModel>(), true);
        UnityEngine.Object.DestroyImmediate(go.GetComponent<CharacterAnimator>(), true);
        if (character != null)
        {
            UnityEngine.Object.DestroyImmediate(go.GetComponent<Character>(), true);
            // A given character class replaces Character and gets the same parameter data.
            CharWorld.Set(go.AddComponent(character), "m_ParameterObject", data);
        }
        go.AddComponent(model);
        go.AddComponent(decision);
        // setup runs after the model and decision are added, so it can add the animator and seats
        // they work with.
        setup(go);
        // The creature is made from the prefab at `at` the way object creators make one, then
        // parented keeping its world position.
        var c = ObjectInstanceCreator.StaticCreateObject(go, at, Quaternion.identity, 1f);
        c.transform.SetParent(parent, true);
        return c.GetComponent<CharacterBase>();
    }

    /// <summary>A holder on `parent` that takes objects named `takes` in the given pose, with a holder body to drop them on.</summary>
    static T Seat<T>(Transform parent, Vector3 local, string takes, string pose, params object[] fields) where T : SnapperHolder
    {
        var go = CharWorld.Obj(pose + "Seat", parent);
        go.transform.localPosition = local;
        var slot = CharWorld.Obj("Slot", go.transform);
        // A 0.5-radius SnapperHolder body rooted at the seat is what a dropped object lands on;
        // the slot child is where it is held.
        CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Body", go.transform), "m_BodyType", PhysicsBodyType.SnapperHolder, "m_Root", go, "m_Radius", 0.5f);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapSound = new SoundType(CastleSounds.Null);
        data.m_SnapNames.Add(takes);
        data.m_StateName = new[] { pose };
        var all = new List<object> { "m_ParameterObject", data, "m_SnapTransforms", new List<Transform> { slot.transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_SnapParticles", new ParticleSystem[0] };
        // The caller's fields come after the defaults and are set in the same call.
        all.AddRange(fields);
        return CharWorld.Add<T>(go, all.ToArray());
    }

    /// <summary>Picks a creature up just above its feet, carries its feet to `to` (a picked object rides DynamicObject's pick offset, 0.6,
    /// above the finger) and holds it there until it has caught up, then lets go.</summary>
    static void Carry(Component c, Vector3 to)
    {
        // The grab is 0.2 above the feet and the picked object rides 0.6 above the finger, so the
        // feet ride 0.4 above it; aiming the finger at `to` minus 0.4 brings the feet to `to`.
        Vector3 from = c.transform.position + Vector3.up * 0.2f, end = to - Vector3.up * 0.4f;
        CharWorld.Touch(from, TouchPhase.Began);
        // Frames 1 to 30 move the finger, reaching `end` at 30 as the Min clamps; frames 31 to 60
        // hold it stationary so the creature catches up before the release.
        for (int i = 1; i <= 60; i++) CharWorld.Touch(Vector3.Lerp(from, end, Mathf.Min(1f, i / 30f)), i <= 30 ? TouchPhase.Moved : TouchPhase.Stationary);
        CharWorld.Touch(end, TouchPhase.Ended);
    }

    /// <summary>
    /// True when any Animation on the creature or its children is playing the clip.
    /// </summary>
    static bool Shows(Component c, string clip) { return c.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(clip)); }

    /// <summary>A band instrument playing at a point (MusicBandLogic makes characters near it dance).</summary>
    static MusicBandAudioClass Music(Vector3 at)
    {
        // A VikingDrums instrument under the character world, turned on at `at`; it is returned so
        // a test can turn it off.
        var m = new MusicBandAudioClass(CharWorld.Obj("Drums", CharWorld.World).transform, new SoundType("Drums"), InstrumentMusicType.VikingDrums, 0f);
        m.GetTransform().position = at;
        m.On();
        return m;
    }

    [Fact]
    public void J24_Eagle_DroppedInTheAirItHoversFlying_SetDownItStands_OnlyTheStandingEagleDancesToMusic()
    {
        // The eagle registers itself with the dragon registry, so this scene adds a
        // ColorDragonLogic.
        CharWorld.Boot(t => CharWorld.Obj("ColorDragonLogic", t, typeof(ColorDragonLogic)));
        var eagle = Beast("Eagle", new Vector3(0, -1, 0), CharWorld.World, typeof(EagleBehaviourModel), typeof(EagleBehaviuorDecision),
            go => CharWorld.Add<EagleAnimator>(go, "m_Animation", Pieces.Anim(go.transform.Find("Scaler/Model").gameObject, "Idle", "Fly", "Dancing")));
        var bm = eagle.GetComponent<BehaviourModelBase>();
        var air = eagle.GetComponent<BehaviourDecisionBase>().Get<AirFlyDecisionType>();
        EngineHost.Step();
        // Dropped with its feet at (3, 4), the eagle must still be above 3.5 after 3 s.
        Carry(eagle, new Vector3(3, 4));
        EngineHost.Run(3f);
        Assert.IsType<LeviathanInertionCharacterIdlePlacementModel>(bm.GetCurModel());
        Assert.True(eagle.transform.position.y > 3.5f, "it stays up where it was dropped");
        Assert.Contains(bm, ColorDragonLogic.Instance.GetAutoFlyDragons());
        // The drums play at (3, 1), below the hovering eagle.
        var music = Music(new Vector3(3, 1, 0));
        EngineHost.Run(0.5f);
        Assert.True(Shows(eagle, "Fly") && !Shows(eagle, "Dancing"), "flying wins over dancing");

        // Set down on the ground (a drop under 0.1) the air-fly flag goes off: it stands and dances; the music stopped, it idles.
        Carry(eagle, new Vector3(3, -1));
        EngineHost.Run(1f);
        Assert.IsType<LeviathanInertionStandPlacementModel>(bm.GetCurModel());
        Assert.False(air.IsOn());
        Assert.Contains(bm, ColorDragonLogic.Instance.GetStanding());
        Assert.DoesNotContain(bm, ColorDragonLogic.Instance.GetAutoFlyDragons());
        Assert.True(Shows(eagle, "Dancing") && !Shows(eagle, "Fly"));
        music.Off();
        EngineHost.Run(0.5f);
        Assert.True(Shows(eagle, "Idle") && !Shows(eagle, "Dancing"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Harpy_WithARiderItFliesWhereDropped_WithoutOneItFallsAndStands_ItsLegsDanceAndWingsRest()
    {
        CharWorld.Boot();
        var harpy = Beast("Harpy", new Vector3(0, -1, 0), CharWorld.World, typeof(HarpyBehaviourModel), typeof(HarpyBehaviuorDecision), go =>
        {
            var model = go.transform.Find("Scaler/Model");
            CharWorld.Add<HarpyAnimator>(go, "m_LegsAnimator", CharWorld.Add<LegAnimator>(model.gameObject, "m_Animation",
                Pieces.Anim(CharWorld.Obj("Legs", model), "Idle", "Fly", "Dancing", "Lay")), "m_BodyAnimator", CharWorld.Add<BodyAnimator>(model.gameObject,
                "m_Animation", Pieces.Anim(CharWorld.Obj("Wings", model), "Idle", "Fly", "Lay")));
            // The ride seat sits 1 above the model and takes objects named Girl.
            Seat<HarpyCharacterSH>(model, new Vector3(0, 1, 0), "Girl", "Ride");
        }, typeof(CharacterHarpy));
        var legs = harpy.transform.Find("Scaler/Model/Legs").GetComponent<Animation>();
        var wings = harpy.transform.Find("Scaler/Model/Wings").GetComponent<Animation>();
        var seat = harpy.GetComponentInChildren<HarpyCharacterSH>();
        var bm = harpy.GetComponent<BehaviourModelBase>();
        var girl = CharWorld.Girl(new Vector3(5, -1, 0));
        EngineHost.Step();
        // The drums at (-4, -1) play near where the harpy will fall, so its legs dance once it
        // stands.
        Music(new Vector3(-4, -1, 0));
        Carry(harpy, new Vector3(-3, 3));
        EngineHost.Run(2f);
        Assert.IsType<HarpyGroundIdleStandingPlacementModel>(bm.GetCurModel());
        Assert.Equal(-1f, harpy.transform.position.y, 0.01f);
        Assert.True(legs.IsPlaying("Dancing") && wings.IsPlaying("Idle") && !wings.IsPlaying("Dancing"));

        // The girl's feet are carried onto the seat, which snaps her in as the rider.
        Carry(girl, seat.transform.position);
        EngineHost.Run(1f);
        Assert.Same(seat, girl.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(legs.IsPlaying("Fly") && wings.IsPlaying("Fly"), "a rider makes it fly, music or not");
        // Dropped with a rider at (-3, 2), the harpy stays at y 2 instead of falling.
        Carry(harpy, new Vector3(-3, 2));
        EngineHost.Run(2f);
        Assert.IsType<HarpyIdleStandingPlacementModel>(bm.GetCurModel());
        Assert.Equal(2f, harpy.transform.position.y, 0.05f);
        Assert.True(legs.IsPlaying("Fly") && wings.IsPlaying("Fly"));

        // Carrying the girl away leaves the harpy with no rider, and it falls to the ground at y
        // -1.
        Carry(girl, new Vector3(8, -0.8f));
        EngineHost.Run(2f);
        Assert.IsType<HarpyGroundIdleStandingPlacementModel>(bm.GetCurModel());
        Assert.Equal(-1f, harpy.transform.position.y, 0.01f);
        Assert.True(legs.IsPlaying("Dancing") && wings.IsPlaying("Idle") && !wings.IsPlaying("Fly"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Horse_ARiderMakesItDance_CarriedItStops_ItsStableLaysItDown_OneAnimatorBoolAtATime()
    {
        HorseBedSHA stable = null;
        CharWorld.Boot(t =>
        {
            // The stable stands at (-8, -0.5), takes objects named Horse in the Lay pose from any
            // direction, and is a static object of the world.
            stable = Seat<HorseBedSHA>(CharWorld.World, new Vector3(-8, -0.5f, 0), "Horse", "Lay", "m_Direction", HorseSnapDirection.Any);
            stable.gameObject.AddComponent<StaticObject>();
        });
        var horse = Beast("Horse", new Vector3(0, -1, 0), CharWorld.World, typeof(CharacterBehaviourModel), typeof(HorseBehaviourDecision), go =>
        {
            CharWorld.Add<HorseAnimator>(go);
            Seat<HorseSHA>(go.transform.Find("Scaler/Model"), new Vector3(0, 1, 0), "Girl", "Ride");
        }, typeof(Horse));
        var animator = horse.GetComponentInChildren<Animator>();
        // Lists the animator bools from the five that are on, joined by commas: "" means none, and
        // a single name shows only one is on.
        string On() { return string.Join(",", new[] { "Dancing", "Lay", "Lay2", "Fly", "IdleStatic" }.Where(animator.GetBool)); }
        var girl = CharWorld.Girl(new Vector3(5, -1, 0));
        EngineHost.Step();
        Assert.Equal("", On());
        CharWorld.Tap(horse.transform.position + Vector3.up * 0.2f);     // put down where it stands, it idles in the game
        EngineHost.Run(0.5f);
        Carry(girl, horse.GetComponentInChildren<HorseSHA>().transform.position);
        EngineHost.Run(1f);
        Assert.Equal("Dancing", On());

        // The Moved touch follows Began with no step between, and the bools are already all off
        // during the carry.
        CharWorld.Touch(horse.transform.position + Vector3.up * 0.2f, TouchPhase.Began);
        CharWorld.Touch(new Vector3(2, 1), TouchPhase.Moved);
        Assert.Equal("", On());
        CharWorld.Touch(new Vector3(2, 1), TouchPhase.Ended);
        EngineHost.Run(1f);
        Assert.Equal("Dancing", On());

        // Set in its stable the horse is snapped there and only Lay is on.
        Carry(horse, stable.transform.position);
        EngineHost.Run(1f);
        Assert.Same(stable, horse.GetComponent<Snapper>().GetSnapperHolder());
        Assert.Equal("Lay", On());
        // Out of the stable, still with its rider, the horse dances again.
        Carry(horse, new Vector3(-3, -1));
        EngineHost.Run(1f);
        Assert.Equal("Dancing", On());
        // Without a rider no bool is left on.
        Carry(girl, new Vector3(8, -0.8f));
        EngineHost.Run(1f);
        Assert.Equal("", On());
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Parrot_DroppedHighItFliesDownFlappingSlowerThanAFall_DroppedLowItJustLands()
    {
        CharWorld.Boot();
        var parrot = Beast("Parrot", new Vector3(0, -1, 0), CharWorld.World, typeof(PapugaBehaviourModel), typeof(PrimitiveCharacterBehaviourDecision),
            go => CharWorld.Add<PrimitiveCharacterAnimator>(go, "m_Animation", Pieces.Anim(go.transform.Find("Scaler/Model").gameObject, "Idle", "Skrydis")));
        var bm = parrot.GetComponent<BehaviourModelBase>();
        EngineHost.Step();
        // Dropped with its feet at (-3, 4), the parrot is 5 units above the ground at -1.
        Carry(parrot, new Vector3(-3, 4));
        EngineHost.Run(0.75f);      // a plain fall of 5 units is over in 0.65 s
        Assert.IsType<PapugaGravityPlacementModel>(bm.GetCurModel());
        // After 0.75 s it is still between y 0 and 3.5, still in the air.
        Assert.InRange(parrot.transform.position.y, 0f, 3.5f);
        Assert.True(Shows(parrot, "Skrydis") && !Shows(parrot, "Idle"));
        EngineHost.Run(1.5f);
        Assert.Equal("IdleGround", bm.GetCurModelType());
        Assert.Equal(-1f, parrot.transform.position.y, 0.01f);
        Assert.True(Shows(parrot, "Idle") && !Shows(parrot, "Skrydis"));

        // Dropped with its feet 0.5 above the ground, the parrot must not flap in any of the 30
        // frames.
        Carry(parrot, new Vector3(2, -0.5f));
        for (int i = 0; i < 30; i++) { EngineHost.Step(); Assert.False(Shows(parrot, "Skrydis")); }
        Assert.Equal("IdleGround", bm.GetCurModelType());
        Assert.Equal(-1f, parrot.transform.position.y, 0.01f);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_Fairy_HeldOverTheFlowerOpensIt_DroppedInItHides_PressingTheFlowerOpensItAndLetsTheFairyFlyOut()
    {
        Pieces.Build();
        // Registering the sound lets Plays find it on the bud later.
        Sound(ForestSounds.Floor1.BushActionDown);
        // The rope end becomes a bud: the handle gets a petal animation of 0.5 s, a holder taking
        // objects named Fairy, and a SnapperHolder body.
        Rope(new Vector3(4, 8, 0), out _, out var bud, true, (h, ctl) =>
        {
            var anim = Add<FlowerFairyHolderAnimation>(h, "m_Controller", ctl, "m_Animation", Pieces.TwoState("Petals", h.transform, 0.5f));
            var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
            data.m_SnapNames.Add("Fairy");
            Add<FlowerFairyHolderSH>(h, "m_Animations", anim, "m_CollisionTransform", h.transform, "m_ParameterObject", data,
                "m_SnapTransforms", new List<Transform> { Obj("Slot", h.transform).transform }, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0]);
            Body(h, "Hold", PhysicsBodyType.SnapperHolder, Vector2.one);
        });
        var fairy = Beast("Fairy", new Vector3(-4, 1, 0), Dynamic[0], typeof(FairyBehaviourModel), typeof(CharacterBehaviourDecision), go => CharWorld.Add<CharacterAnimator>(go));
        var flower = bud.GetComponent<FlowerFairyHolderSH>();
        // The petal clip's state: time 0 is closed, 0.5 (the clip length) is fully open.
        var petals = bud.transform.Find("Petals").GetComponent<Animation>()["Petals"];
        var click = fairy.transform.Find("Click").GetComponent<PhysicsBody>();
        EngineHost.Step();
        // `away` lies 4 right of and 2 below the bud, far enough for the petals to stay closed.
        Vector3 at = bud.transform.position, away = at + new Vector3(4, -2, 0);
        TestWorld.Drag(new Vector3(-4, 1.2f), away, lift: false);
        Assert.Equal(0f, petals.time);
        // Held over the bud the petals open fully within 0.6 s and the bush sound plays; moved
        // away again they close.
        Pieces.Move(0, away, at);
        EngineHost.Run(0.6f);
        Assert.Equal(0.5f, petals.time, 0.01f);
        Assert.True(Plays(bud.transform, ForestSounds.Floor1.BushActionDown));
        Pieces.Move(0, at, away);
        EngineHost.Run(0.6f);
        Assert.Equal(0f, petals.time);
        // Released over the bud: the fairy snaps in, the petals close and its Click body is turned
        // off.
        Pieces.Move(0, away, at);
        Input.SetTouch(0, Screen(at), TouchPhase.Ended);
        EngineHost.Run(1f);
        Assert.Same(flower, fairy.GetComponent<Snapper>().GetSnapperHolder());
        Assert.Equal(0f, petals.time);
        Assert.False(click.IsEnabled(), "a hidden fairy can't be picked");

        // Pressing the bud: 0.3 s in, the fairy is still inside; by 0.8 s it is out and can be
        // picked again.
        Input.SetTouch(0, Screen(at), TouchPhase.Began);
        EngineHost.Run(0.3f);
        Assert.Same(flower, fairy.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(0.5f);
        Assert.Null(fairy.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(click.IsEnabled());
        Assert.Contains(fairy.GetComponent<BehaviourModelBase>(), ColorDragonLogic.Instance.GetAutoFlyDragons());     // it flies out
        Input.SetTouch(0, Screen(at), TouchPhase.Ended);
        EngineHost.Run(4f);
        Assert.Equal(0f, petals.time);
        Assert.Equal("Idle", Model(fairy.gameObject));      // and hovers
        Assert.True(fairy.transform.position.y > 5f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_Worm_PulledMouthBendsTheCurveTetheredInItsBox_ReleasedItEasesBackThenBobs()
    {
        Pieces.Build();
        var root = Obj("Worm", Floors[0]);
        root.transform.position = new Vector3(0, 2, 0);
        // The curve's points run straight up from 0 to 3 in the root's space, so with the root at
        // (0, 2) the end starts at (0, 5), where the mouth is made.
        var curve = Add<BezierCurve>(Obj("Curve", root.transform), "points", new[] { Vector3.zero, new Vector3(0, 1, 0), new Vector3(0, 2, 0), new Vector3(0, 3, 0) });
        // The box runs from (-3, 1) to (3, 7).
        var min = Obj("Min", root.transform); min.transform.position = new Vector3(-3, 1, 0);
        var max = Obj("Max", root.transform); max.transform.position = new Vector3(3, 7, 0);
        EngineHost.Step();
        var mouth = Pieces.Creature("Mouth", new Vector3(0, 5, 0), typeof(WormDynamicBehaviourModel), "m_Curve", curve, "m_Min", min.transform, "m_Max", max.transform);
        mouth.transform.SetParent(root.transform, true);
        var line = Obj("Line", root.transform).AddComponent<LineRenderer>();
        line.widthCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
        var lips = Obj("Lips", mouth.transform).transform;
        Add<WormMouthWidth>(mouth, "m_Line", line, "m_Curve", curve, "m_Mouth", lips, "m_ScaleFactor", 3f);
        EngineHost.Step();

        // The finger at (8, 5) counts as the box corner (3, 5): the end reaches 1 + sqrt(distance) from the worm's root toward it.
        TestWorld.Drag(new Vector3(0, 5), new Vector3(8, 5), lift: false);
        var pull = new Vector3(3, 3, 0);
        // Pull (3, 3) has length about 4.24 and square root about 2.06, so the end lies about 3.06
        // along the diagonal from (0, 2), near (2.16, 4.16).
        Assert.True(Vector3.Distance(curve.GetPoint(1), new Vector3(0, 2, 0) + pull.normalized * (1 + Mathf.Sqrt(pull.magnitude))) < 0.01f);
        Assert.Equal(curve.GetPoint(1), mouth.transform.position);
        // 1.5 matches the line's end width of 0.5 times the scale factor of 3.
        Assert.Equal(1.5f, lips.localScale.x, 3);
        // The lips' angle follows the last curve segment: its signed angle from left, minus 90,
        // both mapped into -180 to 180.
        Assert.Equal(Mathf.DeltaAngle(0, Vector2.SignedAngle(Vector2.left, curve.points[3] - curve.points[2]) - 90f), Mathf.DeltaAngle(0, lips.localEulerAngles.z), 1);
        Input.SetTouch(0, Screen(new Vector3(8, 5)), TouchPhase.Ended);
        EngineHost.Step();
        Assert.Equal("PostDrag", Model(mouth));
        Assert.Same(root.transform, mouth.transform.parent);
        EngineHost.Run(3f);
        Assert.Equal("IdleGround", Model(mouth));
        var ys = new List<float>();
        // Over 200 frames the end stays at x 0 and moves only up and down, between 4.6 and its
        // rest height 5.
        for (int i = 0; i < 200; i++) { EngineHost.Step(); ys.Add(curve.GetPoint(1).y); Assert.Equal(0f, curve.GetPoint(1).x, 3); }
        Assert.Equal(4.6f, ys.Min(), 0.01f);
        Assert.Equal(5f, ys.Max(), 0.01f);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_JellyMonster_DraggedItWobblesAndDrips_InHiddenBush3ItDrips_DripsStayWhileAnySourceHolds_APitShrinksItStill()
    {
        Pieces.Build();
        // The jelly item gets a CharacterBase, its snapper with a Snapper body, a drip particle
        // system, and a soft body whose default pose is saved on the prefab.
        var prefab = TestWorld.ItemPrefab("JellyMonster", typeof(JellyMonsterBehaviourModel));
        prefab.AddComponent<CharacterBase>();
        Add<JellyMonsterSnapper>(prefab, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        Body(prefab, "SnapperBody", PhysicsBodyType.Snapper, Vector2.one);
        Add<JellyMonsterParticles>(prefab, "m_Particles", Obj("Drops", prefab.transform).AddComponent<ParticleSystem>());
        var body = Obj("Body", prefab.transform);
        Add<JellyVerletSystem>(body, "m_LineRootTransform", Obj("Line", body.transform).transform, "m_WiggleDistance", 0.2f, "m_WiggleSpeed", 10f,
            "m_DefaultGameState", "", "m_SlaveSystems", new VerletSystem[0]).SaveDefaultState();
        // Makes a static hole at `at` with a holder of the given type on a child, taking objects
        // named JellyMonster and holding them at the hole's own transform.
        SnapperHolder Hole(string name, Vector3 at, Type type)
        {
            var go = Obj(name, Floors[0]);
            go.AddComponent<StaticObject>();
            go.transform.position = at;
            var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
            data.m_SnapNames.Add("JellyMonster");
            var h = (SnapperHolder)Obj("Hole", go.transform).AddComponent(type);
            foreach (var (f, v) in new (string, object)[] { ("m_ParameterObject", data), ("m_SnapTransforms", new List<Transform> { go.transform }),
                ("m_SnapTransformName", ""), ("m_ConcurentSnapperHolders", new SnapperHolder[0]) }) Set(h, f, v);
            Body(h.gameObject, "Body", PhysicsBodyType.SnapperHolder, Vector2.one);
            return h;
        }
        // A plain holder named HiddenBush3 at (6, 2) and a destroying holder at (-6, 2), the pit.
        var bush = Hole("HiddenBush3", new Vector3(6, 2, 0), typeof(SnapperHolder));
        var pit = Hole("Pit", new Vector3(-6, 2, 0), typeof(SnapperHolderDestroy));
        var jelly = ObjectInstanceCreator.StaticCreateObject(prefab, new Vector3(-3, 1, 0), Quaternion.identity, 1f);
        jelly.transform.SetParent(Dynamic[0], true);
        var drops = jelly.GetComponentInChildren<ParticleSystem>();
        var line = jelly.transform.Find("Body/Line");
        EngineHost.Step();

        // While held the drops emit at rate 2 and the line's y scale moves off 1 as the body
        // wobbles.
        TestWorld.Drag(new Vector3(-3, 1.3f), new Vector3(0, 5), lift: false);
        Assert.True(drops.emission.enabled);
        Assert.Equal(2f, drops.emission.rateOverTime.constant);
        Assert.NotEqual(1f, line.localScale.y);
        Input.SetTouch(0, Screen(new Vector3(0, 5)), TouchPhase.Ended);
        EngineHost.Run(3f);
        Assert.Equal("IdleGround", Model(jelly));
        Assert.False(drops.emission.enabled);
        Assert.Equal(1f, line.localScale.y, 3);      // the wobble died out

        // In the bush the drops emit at the lower rate 0.5.
        TestWorld.Drag(jelly.transform.position + new Vector3(0, 0.3f), bush.transform.position);
        EngineHost.Run(1f);
        Assert.Same(bush, jelly.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(drops.emission.enabled);
        Assert.Equal(0.5f, drops.emission.rateOverTime.constant);
        // Pulled out of the bush but still held, the drag keeps the drops on; only after the
        // release and 3 s do they stop.
        TestWorld.Drag(jelly.transform.position + new Vector3(0, 0.3f), new Vector3(-3, 6), lift: false);
        Assert.Null(jelly.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(drops.emission.enabled, "the drag still holds the drips");
        Input.SetTouch(0, Screen(new Vector3(-3, 6)), TouchPhase.Ended);
        EngineHost.Run(3f);
        Assert.False(drops.emission.enabled);

        // Dropped into the pit, the line's scale stays the same for 5 frames, and within 2 s the
        // jelly is destroyed.
        TestWorld.Drag(jelly.transform.position + new Vector3(0, 0.3f), pit.transform.position);
        var scale = line.localScale;
        for (int i = 0; i < 5; i++) { EngineHost.Step(); Assert.Equal(scale, line.localScale); }
        EngineHost.Run(2f);
        Assert.True(jelly == null, "the pit ate it");
        Assert.Empty(Errors);
    }

    [Fact]
    public void J24_SnakeBasket_AFlutePlayerSetDownNearItCharmsTheSnake_CarriedAwayTheSnakeHides()
    {
        SnakeGO snake = null;
        CharWorld.Boot(t =>
        {
            var go = CharWorld.Obj("SnakeBasket", CharWorld.World);
            var body = CharWorld.Obj("Body", go.transform);
            // The basket holds the snake's body, two eyes and an Animator whose Out bool the test
            // reads.
            snake = CharWorld.Add<SnakeGO>(go, "m_Snake", body.transform, "m_SnakeEye1", CharWorld.Obj("Eye1", body.transform).transform,
                "m_SnakeEye2", CharWorld.Obj("Eye2", body.transform).transform, "m_Animator", go.AddComponent<Animator>());
        });
        // The flute sound is registered with a 3 s length.
        CharWorld.Sound("Flute", 3f);
        // The flute is a dynamic item with a pipe that departs toward a RightTrigger destination.
        var flutePrefab = CharWorld.Item<SnakeFifeAM>("Flute", typeof(StandardDynamicBehaviourModel), "m_Sound", new SoundType("Flute"));
        CharWorld.Add<DepartObject>(CharWorld.Obj("PipeDepart", flutePrefab.transform), "m_DepartTransform", CharWorld.Obj("Pipe", flutePrefab.transform).transform,
            "m_DestinationName", "RightTrigger", "m_DepartScale", Vector3.one);
        var girl = CharWorld.Girl(new Vector3(-8, -1, 0));
        var flute = CharWorld.Spawn(flutePrefab, new Vector3(5, 1, 0)).GetComponent<Mount>();
        EngineHost.Step();
        // The girl is first tapped where she stands so she settles, then the flute is mounted on
        // her body trigger.
        CharWorld.Tap(girl.transform.position + Vector3.up * 0.2f);
        EngineHost.Run(0.5f);
        girl.GetComponent<CharacterScelet>().m_BodyTrigger.Mount(flute);
        EngineHost.Run(0.5f);
        var animator = snake.GetComponent<Animator>();
        // Out stays off while the girl plays at x -8.
        Assert.False(animator.GetBool("Out"));      // too far
        // Set down at (-1.5, -1), the flute player brings the snake out, and its body's negative x
        // scale turns it toward her.
        Carry(girl, new Vector3(-1.5f, -1));
        EngineHost.Run(1f);
        Assert.True(animator.GetBool("Out"));
        Assert.True(snake.transform.Find("Body").localScale.x < 0, "it turns to the player");
        // Carried to (9, -1), she is out of reach again and the snake hides.
        Carry(girl, new Vector3(9, -1));
        EngineHost.Run(1f);
        Assert.False(animator.GetBool("Out"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J24_BushSnake_ComesOutAndHidesOnTaps_ItsBodiesWorkOnlyWhileOut_ALoadedOutStateShowsItSilently()
    {
        Snake bush = null;
        Pieces.Build(r =>
        {
            var go = Obj("SnakeBush", Floors[0]);
            // The bush stands at (4, 2) with a 2 by 1 Click body; the snake child sits 1.5 above
            // it with a Hat holder body that should work only while the snake is out.
            go.transform.position = new Vector3(4, 2, 0);
            go.AddComponent<StaticObject>();
            Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 1));
            var snake = Obj("Snake", go.transform);
            snake.transform.localPosition = new Vector3(0, 1.5f, 0);
            Body(snake, "Hat", PhysicsBodyType.SnapperHolder, Vector2.one);
            // The on and off body lists are empty, so only the hat is switched; Rise is a one-clip
            // two-state controller.
            bush = Add<Snake>(go, "m_Animation", Pieces.TwoState("Rise", go.transform), "m_OnSound", new SoundType("Hiss"), "m_OffSound", new SoundType("Rustle"),
                "m_OnBodies", new Transform[0], "m_OffBodies", new Transform[0], "m_SnakeTransform", snake.transform);
        });
        // Registering Hiss lets Plays find it on the bush.
        Sound("Hiss");
        var hat = bush.transform.Find("Snake/Hat").GetComponent<PhysicsBody>();
        EngineHost.Step();
        // Hidden at the start, the hat body is off.
        Assert.False(hat.IsEnabled());
        // A tap brings the snake out at once, enabling the hat and playing the hiss.
        CharWorld.Tap(new Vector3(4, 2));
        Assert.True(bush.IsOn() && hat.IsEnabled());
        Assert.True(Plays(bush.transform, "Hiss"));
        EngineHost.Run(1f);
        Assert.True(hat.IsEnabled());
        // A second tap hides it; after 1 s it is off and the hat is disabled again.
        CharWorld.Tap(new Vector3(4, 2));
        EngineHost.Run(1f);
        Assert.False(bush.IsOn() || hat.IsEnabled());

        // Loading the on state enables the hat.
        bush.ApplyState(new BoolMicroSaveData { ValueB = true });
        Assert.True(hat.IsEnabled());
        // There is still only one Audio_Hiss controller, the one from the tap.
        Assert.Single(bush.GetComponentsInChildren<AudioController>().Where(a => a.name == "Audio_Hiss"));
        Assert.Empty(Errors);
    }
}
