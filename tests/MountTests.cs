// Jobs J14 (characters seated and posed in holders) and J15 (accessories mounted on characters), on CharWorld.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MountTests
{
    /// <summary>A holder that takes characters named Girl: one slot, and a holder body the dropped character is tested against.</summary>
    static T Seat<T>(string name, Vector3 position, string state, params object[] fields) where T : SnapperHolder
    {
        return Seat<T>(name, CharWorld.World, position, state, "Girl", fields);
    }

    static T Seat<T>(string name, Transform parent, Vector3 position, string state, string takes, params object[] fields) where T : SnapperHolder
    {
        var go = CharWorld.Obj(name, parent);
        go.transform.position = position;
        go.AddComponent<StaticObject>();
        var slot = CharWorld.Obj("Slot", go.transform).transform;
        CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Body", go.transform), "m_BodyType", PhysicsBodyType.SnapperHolder, "m_Root", go, "m_Radius", 1f);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapSound = new SoundType(CastleSounds.Null);
        data.m_SnapNames.Add(takes);
        data.m_StateName = new[] { state };
        var all = new List<object> { "m_ParameterObject", data, "m_SnapTransforms", new List<Transform> { slot }, "m_SnapTransformName", string.Empty,
            "m_ConcurentSnapperHolders", new SnapperHolder[0] };
        if (typeof(SnapperHolderCharacter).IsAssignableFrom(typeof(T))) all.AddRange(new object[] { "m_SnapParticles", new ParticleSystem[0] });
        all.AddRange(fields);
        return CharWorld.Add<T>(go, all.ToArray());
    }

    [Fact]
    public void J14_CharacterDroppedOnBed_LiesAsleepWithSkirtAndHandsSet_DraggedOffWakesUp()
    {
        CharWorld.Boot();
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        GameObject made = null, unmade = null;
        var bed = Seat<BedSHA>("Bed", new Vector3(3, 0, 0), "Sleep", "m_Eyes", CharacterEyesState.Closed, "m_SleepingZzz", true,
            "m_LeftHandBusy", true, "m_SkirtHide", true, "m_Emotion", ExpressionType.Smile);
        made = CharWorld.Obj("Occupied", bed.transform); unmade = CharWorld.Obj("Empty", bed.transform);
        CharWorld.Set(bed, "m_SnappedObject", made); CharWorld.Set(bed, "m_UnsnappedObject", unmade);
        EngineHost.Step();
        Assert.True(unmade.activeSelf && !made.activeSelf);

        CharWorld.Drag(girl.transform.position + Vector3.up * 0.5f, new Vector3(3, 0.5f, 0));
        EngineHost.Run(1);
        var decisions = girl.GetComponent<BehaviourDecisionBase>();
        var eyes = girl.transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1/Eyes(Clone)");
        var zzz = girl.GetComponentInChildren<CharacterZzz>().GetComponent<Renderer>();
        var mouth = girl.GetComponentInChildren<Animation>();
        Assert.Same(bed, girl.GetComponent<Snapper>().GetSnapperHolder());
        Assert.Same(bed.GetSnapTransform(0), girl.transform.parent);
        Assert.Equal("Sleep", CharWorld.Get(girl.GetComponent<CharacterAnimator>(), "m_LastAnimationName"));
        Assert.True(decisions.Get<LeftHandDecisionType>().IsOn() && decisions.Get<SnappedDecisionType>().IsOn());
        Assert.True(eyes.GetChild(1).gameObject.activeSelf && !eyes.GetChild(0).gameObject.activeSelf);
        Assert.True(zzz.enabled);
        Assert.False(girl.GetComponent<CharacterScelet>().m_Skirt.gameObject.activeSelf);
        Assert.True(made.activeSelf && !unmade.activeSelf);
        Assert.True(mouth.IsPlaying("Smile"));

        CharWorld.Drag(girl.transform.position + Vector3.up * 0.5f, new Vector3(-4, 1, 0));
        EngineHost.Run(4);
        Assert.Null(girl.GetComponent<Snapper>().GetSnapperHolder());
        Assert.Equal("IdleGround", girl.GetComponent<BehaviourModelBase>().GetCurModelType());
        Assert.False(decisions.Get<LeftHandDecisionType>().IsOn() || decisions.Get<SnappedDecisionType>().IsOn());
        Assert.False(zzz.enabled);
        Assert.True(girl.GetComponent<CharacterScelet>().m_Skirt.gameObject.activeSelf);
        Assert.True(unmade.activeSelf && !made.activeSelf);
        CharWorld.NoErrors();
    }

    static string Pose(CharacterBase c) { return (string)CharWorld.Get(c.GetComponent<CharacterAnimator>(), "m_LastAnimationName"); }

    static Animation Clips(string name, Transform parent, params string[] clips)
    {
        var a = CharWorld.Obj(name, parent).AddComponent<Animation>();
        foreach (var c in clips) a.AddClip(new AnimationClip(c, 1f) { wrapMode = WrapMode.Loop }, c);
        a.clip = a.GetClip(clips[0]);
        a.playAutomatically = false;
        return a;
    }

    /// <summary>Lets go of a seated character the way picking it up does, and takes it off the seat.</summary>
    static void TakeOff(SnapperHolder seat, Character c)
    {
        seat.Release(c.GetComponent<Snapper>());
        c.transform.SetParent(CharWorld.World, true);
    }

    [Fact]
    public void J14_SeatThatForbidsFood_HoldsTheFace_AndSeatsCharactersWithoutDecisions()
    {
        CharWorld.Boot();
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        var doll = CharWorld.Girl(new Vector3(4, -1, 0), null, false, "Girl", false);
        var bench = Seat<SnapperHolderAnimation>("Bench", new Vector3(0, 0, 0), "Sit", "m_ForbidEatDrinkEmotions", true, "m_SleepingZzz", true);
        var cot = Seat<SnapperHolderAnimation>("Cot", new Vector3(6, 0, 0), "Sleep", "m_ForbidEatDrinkEmotions", true, "m_SleepingZzz", true);
        EngineHost.Step();

        var face = girl.GetComponent<CharacterEmotions>();
        var decisions = girl.GetComponent<BehaviourDecisionBase>();
        bench.FastSnap(girl.GetComponent<Snapper>());
        Assert.True(decisions.Get<DrinkDecisionType>().IsOn() && decisions.Get<EatDecisionType>().IsOn());
        Assert.Equal(0f, face.PlayExpression(ExpressionType.Smile));
        TakeOff(bench, girl);
        Assert.False(decisions.Get<DrinkDecisionType>().IsOn() || decisions.Get<EatDecisionType>().IsOn());
        Assert.True(face.PlayExpression(ExpressionType.Smile) > 0f);

        var zzz = doll.GetComponentInChildren<CharacterZzz>().GetComponent<Renderer>();
        cot.FastSnap(doll.GetComponent<Snapper>());
        Assert.Same(cot.GetSnapTransform(0), doll.transform.parent);
        Assert.True(zzz.enabled);
        TakeOff(cot, doll);
        EngineHost.Run(3.2f);
        Assert.False(zzz.enabled);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J14_SwingSwingsItsRider_TrampolineGivesAJumpAndShakesItsNet()
    {
        Animation ropes = null, net = null;
        Swing swing = null;
        Trampoline trampoline = null;
        CharWorld.Boot(t =>
        {
            ropes = Clips("Ropes", CharWorld.World, "SwingIdle", "SwingLoop");
            swing = Seat<Swing>("Swing", new Vector3(0, 0, 0), "Swing", "m_Animation", ropes, "m_Direction", HorseSnapDirection.Right);
            net = Clips("Net", CharWorld.World, "Bounce");
            trampoline = Seat<Trampoline>("Trampoline", new Vector3(6, 0, 0), "Trampoline", "m_NetAnimation", net);
        });
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        EngineHost.Step();

        swing.Snap(girl.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.True(ropes.IsPlaying("SwingLoop"));
        Assert.Equal("Swing", Pose(girl));
        Assert.True(girl.GetComponent<FlipObjectDragger>().GetFlip());
        TakeOff(swing, girl);
        Assert.True(ropes.IsPlaying("SwingIdle"));

        trampoline.Snap(girl.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.Equal("Trampoline", Pose(girl));
        Assert.InRange(girl.GetComponentInChildren<Animator>().GetInteger("TrampolineJumpType"), 0, 2);
        trampoline.ActionDown(trampoline.transform.position, 0);
        Assert.False(net.isPlaying);
        girl.gameObject.SendMessage("AnimationKeyFrame", "Trampoline");
        Assert.True(net.isPlaying);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J14_ToiletTakesSittersWhenOpen_TelescopeFitsTheEye_ChairRaisesHands()
    {
        ToiletSHA toiletSeat = null;
        Toilet toilet = null;
        TelescopeSHA telescope = null;
        Simple2StatesObject lens = null;
        GameObject eye = null;
        SpectatorsChairSH chair = null;
        CharWorld.Boot(t =>
        {
            var lid = CharWorld.Obj("Lid", CharWorld.World);
            toilet = lid.AddComponent<Toilet>();
            toiletSeat = Seat<ToiletSHA>("Toilet", new Vector3(0, 0, 0), "Sit", "m_Toilet", toilet);
            CharWorld.Set(toilet, "m_Animator", lid.AddComponent<Animator>());
            CharWorld.Set(toilet, "m_ColliderTop", CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Top", lid.transform), "m_BodyType", PhysicsBodyType.Click, "m_Radius", 0.5f));
            CharWorld.Set(toilet, "m_SnapperHolder", toiletSeat);
            lens = CharWorld.Obj("Lens", CharWorld.World).AddComponent<Simple2StatesObject>();
            eye = CharWorld.Obj("Eye", CharWorld.World);
            telescope = Seat<TelescopeSHA>("Telescope", new Vector3(5, 1, 0), "Look", "m_Animation", lens, "m_Eye", eye, "m_Sound", new SoundType(CastleSounds.Null));
            chair = Seat<SpectatorsChairSH>("Chair", new Vector3(-5, 0, 0), "Sit");
        });
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        var snapper = girl.GetComponent<Snapper>();
        EngineHost.Step();

        Assert.False(toiletSeat.CanSnap(snapper));
        toilet.ActionDown(toilet.transform.position, 0);
        Assert.True(toilet.IsOpen() && toiletSeat.CanSnap(snapper));
        toiletSeat.FastSnap(snapper);
        toilet.ActionDown(toilet.transform.position, 0);
        Assert.True(toilet.IsOpen());
        TakeOff(toiletSeat, girl);

        telescope.ActionDown(telescope.transform.position, 0);
        Assert.True(lens.IsOn());
        telescope.Snap(snapper);
        EngineHost.Run(0.5f);
        var rightEye = girl.GetComponentsInChildren<EyesMarker>().First(m => m.Name == EyesMarkerType.Right);
        Assert.False(lens.IsOn());
        Assert.True(eye.activeSelf);
        Assert.Equal(telescope.transform.position.x, rightEye.transform.position.x, 3);
        Assert.Equal(telescope.transform.position.y, rightEye.transform.position.y, 3);
        TakeOff(telescope, girl);
        Assert.False(eye.activeSelf);

        chair.FastSnap(snapper);
        Assert.Equal("Sit", Pose(girl));
        chair.HandsOn();
        EngineHost.Run(0.6f);
        Assert.Equal("ChairHands", Pose(girl));
        EngineHost.Run(5f);
        Assert.Equal("Sit", Pose(girl));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J14_WaterfallSplashesItsBather_HorseSaddleAndHorseBed()
    {
        WaterFallSH fall = null;
        WaterfallCenter center = null;
        ParticleSystem splash = null;
        GameObject[] falls = null;
        Horse horse = null;
        HorseSHA saddle = null;
        HorseBedSHA stable = null;
        CharWorld.Boot(t =>
        {
            var holders = CharWorld.Obj("Pool", CharWorld.World).transform;
            splash = CharWorld.Obj("Splash", CharWorld.World).AddComponent<ParticleSystem>();
            fall = Seat<WaterFallSH>("Fall", holders, new Vector3(0, 0, 0), "Bath", "Girl", "m_SplashParticles", new List<ParticleSystem> { splash },
                "m_SplashTransform", splash.transform, "m_Direction", HorseSnapDirection.Right);
            falls = new[] { CharWorld.Obj("Cream", CharWorld.World), CharWorld.Obj("Leaves", CharWorld.World), CharWorld.Obj("Water", CharWorld.World) };
            center = CharWorld.Add<WaterfallCenter>(CharWorld.Obj("Center", CharWorld.World), "m_FallsGmeObjects", falls,
                "m_ParticlesGmeObjects", new GameObject[0], "m_SnapperHolderTransform", holders);

            var h = CharWorld.Obj("Horse", CharWorld.World);
            h.transform.position = new Vector3(-6, -1, 0);
            var model = CharWorld.Obj("Model", h.transform).transform;
            CharWorld.Add<DynamicObject>(h, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
            horse = h.AddComponent<Horse>();
            h.AddComponent<StandardDynamicBehaviourModel>();
            h.AddComponent<HorseBehaviourDecision>();
            CharWorld.Add<FlipObjectDragger>(h, "m_Model", model);
            CharWorld.Add<Snapper>(h, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
            saddle = Seat<HorseSHA>("Saddle", model, new Vector3(-6, 0, 0), "Ride", "Girl");
            stable = Seat<HorseBedSHA>("Stable", CharWorld.World, new Vector3(-12, 0, 0), "Rest", "Horse", "m_Direction", HorseSnapDirection.Right,
                "m_UnsnapRiderCharacter", true);
        });
        var girl = CharWorld.Girl(new Vector3(4, -1, 0));
        var snapper = girl.GetComponent<Snapper>();
        EngineHost.Step();

        fall.Snap(snapper);
        EngineHost.Run(0.5f);
        var top = girl.transform.Find("Scaler/Model/TopTransform");
        Assert.True(girl.GetComponent<FlipObjectDragger>().GetFlip());
        Assert.True(splash.emission.enabled);
        Assert.Equal(top.position.x, splash.transform.position.x, 3);
        TakeOff(fall, girl);
        Assert.False(splash.emission.enabled);
        center.Switch(-1);
        Assert.True(falls[2].activeSelf && !falls[0].activeSelf && !falls[1].activeSelf);

        var horseDecisions = horse.GetComponent<BehaviourDecisionBase>();
        saddle.Snap(snapper);
        EngineHost.Run(0.5f);
        Assert.True(horseDecisions.Get<CharacterOnSedleType>().IsOn());
        Assert.Equal("Dancing", horseDecisions.Get<CentralBehaviourDecisionTypeBase>().GetAnimationForIdle());

        // Put to bed, the horse throws its rider and turns to face right.
        stable.Snap(horse.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.Null(snapper.GetSnapperHolder());
        Assert.False(horseDecisions.Get<CharacterOnSedleType>().IsOn());
        Assert.Equal("IdleGround", girl.GetComponent<BehaviourModelBase>().GetCurModelType());
        Assert.Same(CharWorld.World, girl.transform.parent);
        Assert.True(horse.GetComponent<FlipObjectDragger>().GetFlip());
        Assert.True(girl.transform.localScale.x > 0);
        CharWorld.NoErrors();
    }

    /// <summary>Picks a character up and puts it down where it stands, so it stands idle in the game.</summary>
    static void Stand(Character c)
    {
        CharWorld.Tap(c.transform.position + Vector3.up * 0.5f);
        EngineHost.Run(0.5f);
    }

    static Vector3 Chest(Character c) { return c.GetComponent<CharacterScelet>().m_BodyTrigger.transform.position; }

    [Fact]
    public void J15_DrumDroppedOnCharacter_PlaysBandMusicAndNeighbourDances_TakenAwayStops()
    {
        CharWorld.Boot();
        CharWorld.Sound("VikingDrums", 4f);
        var stick = new GameObject("Stick");
        var drumPrefab = CharWorld.Item<InstrumentAM>("Drum", typeof(StandardDynamicBehaviourModel), "m_Sound", new SoundType("VikingDrums"),
            "m_MusicType", InstrumentMusicType.VikingDrums);
        stick.transform.SetParent(drumPrefab.transform, false);
        CharWorld.Add<DepartObject>(stick, "m_DepartTransform", stick.transform, "m_DestinationName", "RightTrigger", "m_DepartScale", Vector3.one);
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var boy = CharWorld.Girl(new Vector3(1, -1, 0), null, false, "Boy");
        var drum = CharWorld.Spawn(drumPrefab, new Vector3(5, 1, 0));
        EngineHost.Step();
        Stand(girl);
        Stand(boy);
        Assert.Equal("Idle", Pose(boy));

        Console.WriteLine("DBG0 " + drum.transform.position + " " + Chest(girl) + " " + girl.transform.position);
        CharWorld.Drag(drum.transform.position, Chest(girl));
        Console.WriteLine("DBG " + drum.transform.position + " " + drum.GetComponent<BehaviourModelBase>().GetCurModelType() + " " + string.Join("|", CharWorld.Errors));
        EngineHost.Run(1);
        var body = girl.GetComponent<CharacterScelet>().m_BodyTrigger;
        var loop = drum.GetComponentInChildren<AudioSource>();
        Assert.Same(drum.GetComponent<Mount>(), body.GetMounted());
        Assert.Same(body.transform, drum.transform.parent);
        Assert.Same(girl.GetComponent<CharacterScelet>().m_RightTrigger.transform, drum.transform.Find("Stick") == null ? girl.GetComponentsInChildren<Transform>().First(t => t.name == "Stick").parent : null);
        Assert.Equal("InstrumentVikingDrums", Pose(girl));
        Assert.Equal("Dancing", Pose(boy));
        Assert.True(loop.isPlaying);
        Assert.False(girl.GetComponent<Snapper>().CanBeSnapped(null));

        CharWorld.Drag(drum.transform.position, new Vector3(6, 1, 0));
        EngineHost.Run(1);
        Assert.Null(body.GetMounted());
        Assert.Equal("Idle", Pose(girl));
        Assert.Equal("Idle", Pose(boy));
        Assert.False(loop.isPlaying);
        Assert.Same(drum.transform, stick.transform.parent == null ? null : drum.GetComponentsInChildren<Transform>().First(t => t.name == "Stick").parent);
        CharWorld.NoErrors();
    }
}
