// Jobs J14 (characters seated and posed in holders) and J15 (accessories mounted on characters), on CharWorld.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for seating characters in holders and mounting items on character triggers. Each test
/// starts with CharWorld.Boot and builds its holders and items from plain GameObjects, with
/// inspector fields set as name/value pairs. It moves time on with EngineHost.Step or
/// EngineHost.Run and ends with CharWorld.NoErrors.
/// </summary>
public class MountTests
{
    /// <summary>A holder that takes characters named Girl: one slot, and a holder body the dropped character is tested against.</summary>
    static T Seat<T>(string name, Vector3 position, string state, params object[] fields) where T : SnapperHolder
    {
        // Forwards to the full overload with the world root as the parent and Girl as the one
        // accepted snap name. The extra name/value pairs pass through unchanged.
        return Seat<T>(name, CharWorld.World, position, state, "Girl", fields);
    }

    /// <summary>
    /// Builds the holder under parent at position and returns the T component added to it. takes is
    /// the snap name the holder accepts, for example Horse for the stable. state is the single
    /// animation state name, which the tests later read back through Pose, for example Sit or
    /// Sleep.
    /// </summary>
    static T Seat<T>(string name, Transform parent, Vector3 position, string state, string takes, params object[] fields) where T : SnapperHolder
    {
        var go = CharWorld.Obj(name, parent);
        go.transform.position = position;
        go.AddComponent<StaticObject>();
        // The Slot child is the holder's only snap transform, so GetSnapTransform(0) is the
        // transform a seated character is expected to be parented to.
        var slot = CharWorld.Obj("Slot", go.transform).transform;
        // The click body is a radius-1 circle on a Body child, and its m_Root points at the holder
        // object itself rather than at the Body child it sits on.
        CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Body", go.transform), "m_BodyType", PhysicsBodyType.SnapperHolder, "m_Root", go, "m_Radius", 1f);
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_SnapSound = new SoundType(CastleSounds.Null);
        data.m_SnapNames.Add(takes);
        // m_StateName gets a one-element array, so each holder built here has exactly one pose to
        // give its rider.
        data.m_StateName = new[] { state };
        // Fields go in as alternating name/value pairs. The defaults come first and fields is
        // appended after them. For example, Seat<BedSHA>(..., "m_Eyes", Closed) yields
        // m_ParameterObject, m_SnapTransforms, m_SnapTransformName (empty),
        // m_ConcurentSnapperHolders (empty) and then m_Eyes. Only these paired entries are passed
        // to CharWorld.Add.
        var all = new List<object> { "m_ParameterObject", data, "m_SnapTransforms", new List<Transform> { slot }, "m_SnapTransformName", string.Empty,
            "m_ConcurentSnapperHolders", new SnapperHolder[0] };
        // Only T assignable to SnapperHolderCharacter (that type or one derived from it) gets an
        // empty m_SnapParticles array. Other holder types are given no such field.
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
        // Each extra field here has a matching check after the drop: m_Eyes against the eye
        // children, m_SleepingZzz against the zzz renderer, m_LeftHandBusy against the left-hand
        // decision, m_SkirtHide against the skirt and m_Emotion against the Smile clip.
        var bed = Seat<BedSHA>("Bed", new Vector3(3, 0, 0), "Sleep", "m_Eyes", CharacterEyesState.Closed, "m_SleepingZzz", true,
            "m_LeftHandBusy", true, "m_SkirtHide", true, "m_Emotion", ExpressionType.Smile);
        // The occupied and empty visuals can only be made after Seat returns, because they are
        // children of the bed. They are then handed to the bed by field name.
        made = CharWorld.Obj("Occupied", bed.transform); unmade = CharWorld.Obj("Empty", bed.transform);
        CharWorld.Set(bed, "m_SnappedObject", made); CharWorld.Set(bed, "m_UnsnappedObject", unmade);
        // One step before any drag lets the bed show its empty state: Empty active, Occupied
        // hidden.
        EngineHost.Step();
        Assert.True(unmade.activeSelf && !made.activeSelf);

        // The grab point is half a unit above the girl's origin. The drop point (3, 0.5) is 0.5
        // units from the bed's position (3, 0), inside the radius-1 holder circle.
        CharWorld.Drag(girl.transform.position + Vector3.up * 0.5f, new Vector3(3, 0.5f, 0));
        // A full second of engine time passes before the seated state is read, so the drop, snap
        // and pose have frames to complete.
        EngineHost.Run(1);
        var decisions = girl.GetComponent<BehaviourDecisionBase>();
        // Fixed bone path to the eyes object under the head. With m_Eyes Closed, the test expects
        // child 1 active and child 0 hidden.
        var eyes = girl.transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1/Eyes(Clone)");
        var zzz = girl.GetComponentInChildren<CharacterZzz>().GetComponent<Renderer>();
        var mouth = girl.GetComponentInChildren<Animation>();
        Assert.Same(bed, girl.GetComponent<Snapper>().GetSnapperHolder());
        Assert.Same(bed.GetSnapTransform(0), girl.transform.parent);
        Assert.Equal("Sleep", CharWorld.Get(girl.GetComponent<CharacterAnimator>(), "m_LastAnimationName"));
        // The snapped decision and the left-hand decision, the latter from m_LeftHandBusy, are
        // both expected on while she lies in the bed.
        Assert.True(decisions.Get<LeftHandDecisionType>().IsOn() && decisions.Get<SnappedDecisionType>().IsOn());
        Assert.True(eyes.GetChild(1).gameObject.activeSelf && !eyes.GetChild(0).gameObject.activeSelf);
        Assert.True(zzz.enabled);
        Assert.False(girl.GetComponent<CharacterScelet>().m_Skirt.gameObject.activeSelf);
        Assert.True(made.activeSelf && !unmade.activeSelf);
        Assert.True(mouth.IsPlaying("Smile"));

        // Dragging to (-4, 1) moves her well away from the bed at x = 3. Four seconds are then
        // allowed so that she can land and reach the IdleGround model before every bed effect is
        // checked as undone.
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

    /// <summary>
    /// Reads the private m_LastAnimationName of the character's CharacterAnimator by name. A null
    /// value comes back as null, and a non-string value would throw InvalidCastException at the
    /// cast.
    /// </summary>
    static string Pose(CharacterBase c) { return (string)CharWorld.Get(c.GetComponent<CharacterAnimator>(), "m_LastAnimationName"); }

    /// <summary>
    /// Builds an Animation on a new child, with one looping one-second clip per name, each keyed by
    /// its own name. clips must hold at least one name, because clips[0] becomes the default clip.
    /// </summary>
    static Animation Clips(string name, Transform parent, params string[] clips)
    {
        var a = CharWorld.Obj(name, parent).AddComponent<Animation>();
        foreach (var c in clips) a.AddClip(new AnimationClip(c, 1f) { wrapMode = WrapMode.Loop }, c);
        a.clip = a.GetClip(clips[0]);
        // Turning off automatic play means no clip starts on its own, so the IsPlaying checks see
        // only what the holder started.
        a.playAutomatically = false;
        return a;
    }

    /// <summary>Lets go of a seated character the way picking it up does, and takes it off the seat.</summary>
    static void TakeOff(SnapperHolder seat, Character c)
    {
        // Release runs first, while the character is still under the slot. SetParent with
        // worldPositionStays true then moves her to the world root and keeps her world position,
        // so she stays where she was seated.
        seat.Release(c.GetComponent<Snapper>());
        c.transform.SetParent(CharWorld.World, true);
    }

    [Fact]
    public void J14_SeatThatForbidsFood_HoldsTheFace_AndSeatsCharactersWithoutDecisions()
    {
        CharWorld.Boot();
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        // A second character made with different Girl arguments. Below it is only snapped into the
        // cot and checked for its parent and zzz renderer, with no decision asserts.
        var doll = CharWorld.Girl(new Vector3(4, -1, 0), null, false, "Girl", false);
        // Bench and cot differ only in name, position and state (Sit against Sleep). Both forbid
        // eat/drink emotions and show the zzz.
        var bench = Seat<SnapperHolderAnimation>("Bench", new Vector3(0, 0, 0), "Sit", "m_ForbidEatDrinkEmotions", true, "m_SleepingZzz", true);
        var cot = Seat<SnapperHolderAnimation>("Cot", new Vector3(6, 0, 0), "Sleep", "m_ForbidEatDrinkEmotions", true, "m_SleepingZzz", true);
        EngineHost.Step();

        var face = girl.GetComponent<CharacterEmotions>();
        var decisions = girl.GetComponent<BehaviourDecisionBase>();
        // FastSnap takes effect without stepping the engine, so the asserts that follow read the
        // seated state in the same frame.
        bench.FastSnap(girl.GetComponent<Snapper>());
        Assert.True(decisions.Get<DrinkDecisionType>().IsOn() && decisions.Get<EatDecisionType>().IsOn());
        // While she is seated on a holder with m_ForbidEatDrinkEmotions, PlayExpression(Smile) is
        // expected to return 0. After TakeOff the same call must return a positive value.
        Assert.Equal(0f, face.PlayExpression(ExpressionType.Smile));
        TakeOff(bench, girl);
        // Leaving the seat must switch the drink and eat decisions off again at once, with no
        // engine step between.
        Assert.False(decisions.Get<DrinkDecisionType>().IsOn() || decisions.Get<EatDecisionType>().IsOn());
        Assert.True(face.PlayExpression(ExpressionType.Smile) > 0f);

        var zzz = doll.GetComponentInChildren<CharacterZzz>().GetComponent<Renderer>();
        cot.FastSnap(doll.GetComponent<Snapper>());
        Assert.Same(cot.GetSnapTransform(0), doll.transform.parent);
        Assert.True(zzz.enabled);
        TakeOff(cot, doll);
        // Unlike the decisions, the doll's zzz renderer is only checked after 3.2 seconds of
        // engine time have passed since it was taken off the cot.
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
        // The holders are made inside the callback given to Boot, so the locals are declared null
        // beforehand and assigned from the lambda.
        CharWorld.Boot(t =>
        {
            ropes = Clips("Ropes", CharWorld.World, "SwingIdle", "SwingLoop");
            // The swing drives the ropes Animation and faces Right. Its ropes start on SwingIdle,
            // the default clip given to Clips.
            swing = Seat<Swing>("Swing", new Vector3(0, 0, 0), "Swing", "m_Animation", ropes, "m_Direction", HorseSnapDirection.Right);
            net = Clips("Net", CharWorld.World, "Bounce");
            trampoline = Seat<Trampoline>("Trampoline", new Vector3(6, 0, 0), "Trampoline", "m_NetAnimation", net);
        });
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        EngineHost.Step();

        // Snap, unlike FastSnap, is given half a second of engine time before the swing's effects
        // are checked.
        swing.Snap(girl.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.True(ropes.IsPlaying("SwingLoop"));
        Assert.Equal("Swing", Pose(girl));
        // The rider's FlipObjectDragger must report a flip while she is on the swing, which was
        // built with m_Direction Right.
        Assert.True(girl.GetComponent<FlipObjectDragger>().GetFlip());
        TakeOff(swing, girl);
        // Release alone puts the ropes back on SwingIdle, with no engine step in between.
        Assert.True(ropes.IsPlaying("SwingIdle"));

        trampoline.Snap(girl.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.Equal("Trampoline", Pose(girl));
        // Assert.InRange is inclusive, so jump types 0, 1 and 2 all pass.
        Assert.InRange(girl.GetComponentInChildren<Animator>().GetInteger("TrampolineJumpType"), 0, 2);
        // A press on the trampoline while she bounces must not start the net by itself. Only the
        // AnimationKeyFrame message named Trampoline, sent through the rider's GameObject, does.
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
            // The lid and the seat reference each other. The seat gets m_Toilet when it is built,
            // and the toilet's m_SnapperHolder is set only once both objects exist.
            var lid = CharWorld.Obj("Lid", CharWorld.World);
            toilet = lid.AddComponent<Toilet>();
            toiletSeat = Seat<ToiletSHA>("Toilet", new Vector3(0, 0, 0), "Sit", "m_Toilet", toilet);
            CharWorld.Set(toilet, "m_Animator", lid.AddComponent<Animator>());
            // The lid's top is a click circle of radius 0.5 on a Top child of the lid.
            CharWorld.Set(toilet, "m_ColliderTop", CharWorld.Add<PhysicsSingleCircle>(CharWorld.Obj("Top", lid.transform), "m_BodyType", PhysicsBodyType.Click, "m_Radius", 0.5f));
            CharWorld.Set(toilet, "m_SnapperHolder", toiletSeat);
            lens = CharWorld.Obj("Lens", CharWorld.World).AddComponent<Simple2StatesObject>();
            eye = CharWorld.Obj("Eye", CharWorld.World);
            // The telescope sits at (5, 1). Its lens is a two-state object and its eye is a
            // separate world object that the telescope shows and hides.
            telescope = Seat<TelescopeSHA>("Telescope", new Vector3(5, 1, 0), "Look", "m_Animation", lens, "m_Eye", eye, "m_Sound", new SoundType(CastleSounds.Null));
            chair = Seat<SpectatorsChairSH>("Chair", new Vector3(-5, 0, 0), "Sit");
        });
        var girl = CharWorld.Girl(new Vector3(-4, -1, 0));
        var snapper = girl.GetComponent<Snapper>();
        EngineHost.Step();

        // A closed lid refuses the snapper. One press at the lid's position opens it, and CanSnap
        // then accepts.
        Assert.False(toiletSeat.CanSnap(snapper));
        toilet.ActionDown(toilet.transform.position, 0);
        Assert.True(toilet.IsOpen() && toiletSeat.CanSnap(snapper));
        toiletSeat.FastSnap(snapper);
        // A second press while she is seated must leave the lid open.
        toilet.ActionDown(toilet.transform.position, 0);
        Assert.True(toilet.IsOpen());
        TakeOff(toiletSeat, girl);

        // Pressing the empty telescope turns the lens on. Seating her switches the lens off and
        // shows the eye object.
        telescope.ActionDown(telescope.transform.position, 0);
        Assert.True(lens.IsOn());
        telescope.Snap(snapper);
        EngineHost.Run(0.5f);
        var rightEye = girl.GetComponentsInChildren<EyesMarker>().First(m => m.Name == EyesMarkerType.Right);
        Assert.False(lens.IsOn());
        Assert.True(eye.activeSelf);
        // xUnit's precision overload rounds both values to 3 decimals before comparing. For
        // example, 5.0004 and 4.9996 both become 5.000, so her right eye marker must land on the
        // telescope's x and y within about half a thousandth.
        Assert.Equal(telescope.transform.position.x, rightEye.transform.position.x, 3);
        Assert.Equal(telescope.transform.position.y, rightEye.transform.position.y, 3);
        TakeOff(telescope, girl);
        Assert.False(eye.activeSelf);

        chair.FastSnap(snapper);
        Assert.Equal("Sit", Pose(girl));
        // HandsOn moves her to ChairHands within 0.6 seconds. After 5 more seconds she must be
        // back on Sit, so the raised hands are temporary.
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
            // Pool is the parent of the waterfall holder, and the same transform is given to
            // WaterfallCenter as m_SnapperHolderTransform.
            var holders = CharWorld.Obj("Pool", CharWorld.World).transform;
            splash = CharWorld.Obj("Splash", CharWorld.World).AddComponent<ParticleSystem>();
            fall = Seat<WaterFallSH>("Fall", holders, new Vector3(0, 0, 0), "Bath", "Girl", "m_SplashParticles", new List<ParticleSystem> { splash },
                "m_SplashTransform", splash.transform, "m_Direction", HorseSnapDirection.Right);
            // The falls' order matters: index 0 is Cream, 1 is Leaves and 2 is Water, as checked
            // after Switch(-1).
            falls = new[] { CharWorld.Obj("Cream", CharWorld.World), CharWorld.Obj("Leaves", CharWorld.World), CharWorld.Obj("Water", CharWorld.World) };
            center = CharWorld.Add<WaterfallCenter>(CharWorld.Obj("Center", CharWorld.World), "m_FallsGmeObjects", falls,
                "m_ParticlesGmeObjects", new GameObject[0], "m_SnapperHolderTransform", holders);

            // The horse is assembled by hand from a dynamic object with a fresh data asset, a
            // behaviour model, horse decisions, a dragger flipping its Model child and a Snapper.
            // The Snapper is what the stable snaps.
            var h = CharWorld.Obj("Horse", CharWorld.World);
            h.transform.position = new Vector3(-6, -1, 0);
            var model = CharWorld.Obj("Model", h.transform).transform;
            CharWorld.Add<DynamicObject>(h, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
            horse = h.AddComponent<Horse>();
            h.AddComponent<StandardDynamicBehaviourModel>();
            h.AddComponent<HorseBehaviourDecision>();
            CharWorld.Add<FlipObjectDragger>(h, "m_Model", model);
            CharWorld.Add<Snapper>(h, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
            // The saddle is a child of the horse's Model transform and accepts Girl, so the rider
            // is carried under the horse.
            saddle = Seat<HorseSHA>("Saddle", model, new Vector3(-6, 0, 0), "Ride", "Girl");
            // The stable accepts only snappers named Horse, faces Right and has
            // m_UnsnapRiderCharacter set, which the checks after it rely on.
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
        // The splash must follow her TopTransform, with x matching to 3 decimals while she bathes.
        // Its emission stops on release.
        Assert.Equal(top.position.x, splash.transform.position.x, 3);
        TakeOff(fall, girl);
        Assert.False(splash.emission.enabled);
        // After Switch(-1), only the third object, Water, is expected active.
        center.Switch(-1);
        Assert.True(falls[2].activeSelf && !falls[0].activeSelf && !falls[1].activeSelf);

        var horseDecisions = horse.GetComponent<BehaviourDecisionBase>();
        saddle.Snap(snapper);
        EngineHost.Run(0.5f);
        Assert.True(horseDecisions.Get<CharacterOnSedleType>().IsOn());
        // With a rider on, the horse's central decision must report Dancing as its idle animation.
        Assert.Equal("Dancing", horseDecisions.Get<CentralBehaviourDecisionTypeBase>().GetAnimationForIdle());

        // Put to bed, the horse throws its rider and turns to face right.
        stable.Snap(horse.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        // Snapping the horse into the stable must unsnap the rider. She loses her holder, returns
        // to the world root in IdleGround, and keeps a positive x scale.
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
        // The tap is half a unit above the character's origin, on the body, and half a second lets
        // her settle.
        CharWorld.Tap(c.transform.position + Vector3.up * 0.5f);
        EngineHost.Run(0.5f);
    }

    /// <summary>A part of an item that goes into the character's hand (the marker named hand) while the item is worn.</summary>
    static void Part(GameObject item, string name, string hand)
    {
        // The part and its DepartObject are separate children of the item. The DepartObject is
        // pointed at the part and at the hand name with unit scale.
        var part = CharWorld.Obj(name, item.transform);
        CharWorld.Add<DepartObject>(CharWorld.Obj(name + "Depart", item.transform), "m_DepartTransform", part.transform, "m_DestinationName", hand,
            "m_DepartScale", Vector3.one);
    }

    /// <summary>A Viking drum prefab whose stick goes to the right hand; extra inspector values may follow.</summary>
    static GameObject Drum(params object[] fields)
    {
        // The sound and music type come first and any extra pairs follow them, for example
        // m_Panning -0.6 in the pooled instrument test.
        var values = new List<object> { "m_Sound", new SoundType("VikingDrums"), "m_MusicType", InstrumentMusicType.VikingDrums };
        values.AddRange(fields);
        var drum = CharWorld.Item<InstrumentAM>("Drum", typeof(StandardDynamicBehaviourModel), values.ToArray());
        Part(drum, "Stick", "RightTrigger");
        return drum;
    }

    /// <summary>
    /// World position of the body trigger, the drop target for items worn on the body.
    /// </summary>
    static Vector3 Chest(Character c) { return c.GetComponent<CharacterScelet>().m_BodyTrigger.transform.position; }

    [Fact]
    public void J15_DrumDroppedOnCharacter_PlaysBandMusicAndNeighbourDances_TakenAwayStops()
    {
        CharWorld.Boot();
        CharWorld.Sound("VikingDrums", 4f);
        var drumPrefab = Drum();
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var boy = CharWorld.Girl(new Vector3(1, -1, 0), null, false, "Boy");
        var drum = CharWorld.Spawn(drumPrefab, new Vector3(5, 1, 0));
        EngineHost.Step();
        // Both characters are stood first, so the boy is Idle before the drum arrives and his
        // change to Dancing can be attributed to the drum.
        Stand(girl);
        Stand(boy);
        Assert.Equal("Idle", Pose(boy));

        // The drum is dragged from its spawn point onto her chest and then given one second of
        // engine time.
        CharWorld.Drag(drum.transform.position, Chest(girl));
        EngineHost.Run(1);
        var body = girl.GetComponent<CharacterScelet>().m_BodyTrigger;
        var loop = drum.GetComponentInChildren<AudioSource>();
        var stick = drum.transform.Find("StickDepart").GetComponent<DepartObject>();
        Assert.Same(drum.GetComponent<Mount>(), body.GetMounted());
        Assert.Same(body.transform, drum.transform.parent);
        Assert.True(stick.IsMoved());
        // The Stick is looked up by name among all her child transforms, and its parent must be
        // her right trigger, the hand named in Part.
        Assert.Same(girl.GetComponent<CharacterScelet>().m_RightTrigger.transform, girl.GetComponentsInChildren<Transform>().First(t => t.name == "Stick").parent);
        Assert.Equal("InstrumentVikingDrums", Pose(girl));
        Assert.Equal("Dancing", Pose(boy));
        Assert.True(loop.isPlaying);
        // While she wears the drum, her Snapper must refuse to be snapped even with a null holder
        // argument.
        Assert.False(girl.GetComponent<Snapper>().CanBeSnapped(null));

        // Dragging the drum to (6, 1) takes it off her. Pose, dancing and music must all return to
        // their idle state.
        CharWorld.Drag(drum.transform.position, new Vector3(6, 1, 0));
        EngineHost.Run(1);
        Assert.Null(body.GetMounted());
        Assert.Equal("Idle", Pose(girl));
        Assert.Equal("Idle", Pose(boy));
        Assert.False(loop.isPlaying);
        // Transform.Find without a slash searches direct children only, so this checks that the
        // Stick was returned under the drum itself.
        Assert.NotNull(drum.transform.Find("Stick"));
        CharWorld.NoErrors();
    }

    /// <summary>
    /// A snake with a Body child holding two eye children. The eyes' local positions and the body's
    /// x scale are what the flute test reads.
    /// </summary>
    static SnakeGO Snake(string name, Vector3 position)
    {
        var go = CharWorld.Obj(name, CharWorld.World);
        go.transform.position = position;
        var body = CharWorld.Obj("Body", go.transform);
        var eye1 = CharWorld.Obj("Eye1", body.transform); var eye2 = CharWorld.Obj("Eye2", body.transform);
        return CharWorld.Add<SnakeGO>(go, "m_Snake", body.transform, "m_SnakeEye1", eye1.transform, "m_SnakeEye2", eye2.transform,
            "m_Animator", go.AddComponent<Animator>());
    }

    /// <summary>
    /// Charmed state as the snake's Animator bool Out.
    /// </summary>
    static bool Out(SnakeGO s) { return s.GetComponent<Animator>().GetBool("Out"); }

    [Fact]
    public void J15_FluteInHands_CharmsTheSnakesNearItOnItsFloor()
    {
        SnakeGO near = null, far = null, upstairs = null;
        CharWorld.Boot(t =>
        {
            // Near is 2 units right of the girl at the same height, and Far is 11 units right at
            // that height. Upstairs is directly above her but 40 units higher, on another floor
            // per the test name.
            near = Snake("Near", new Vector3(0, -1, 0));
            far = Snake("Far", new Vector3(9, -1, 0));
            upstairs = Snake("Upstairs", new Vector3(-2, 39, 0));
        });
        CharWorld.Sound("Flute", 3f);
        var flutePrefab = CharWorld.Item<SnakeFifeAM>("Flute", typeof(StandardDynamicBehaviourModel), "m_Sound", new SoundType("Flute"));
        Part(flutePrefab, "Pipe", "RightTrigger");
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var flute = CharWorld.Spawn(flutePrefab, new Vector3(5, 1, 0)).GetComponent<Mount>();
        EngineHost.Step();
        Stand(girl);
        Assert.False(Out(near) || Out(far) || Out(upstairs));

        var body = girl.GetComponent<CharacterScelet>().m_BodyTrigger;
        // Mounting through the trigger directly skips dragging. Half a second then lets the pose
        // and sound start.
        body.Mount(flute);
        EngineHost.Run(0.5f);
        Assert.Equal("SnakeFlute", Pose(girl));
        Assert.True(Out(near));
        Assert.False(Out(far) || Out(upstairs));
        // The charmed snake's body must have a negative x scale, and Eye1 must have moved more
        // than 0.05 from the body's origin, where it was created.
        Assert.True(near.transform.Find("Body").localScale.x < 0);
        Assert.True(near.transform.Find("Body/Eye1").localPosition.magnitude > 0.05f);
        Assert.True(flute.GetComponentInChildren<AudioSource>().isPlaying);

        // After UnMount and one second, the near snake must go back in and the flute sound must
        // stop.
        body.UnMount(flute);
        EngineHost.Run(1f);
        Assert.False(Out(near));
        Assert.False(flute.GetComponentInChildren<AudioSource>().isPlaying);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J15_BowAndArrowInHands_AimThenTheKeyframeLoosesTheArrow()
    {
        CharWorld.Boot();
        // The bow is told apart by its Bow tag and BowType component. The arrow has an Arrow tag,
        // a spear behaviour model and an ArrowElement with no visuals.
        var bowPrefab = CharWorld.Item<ArmsUpMount>("Bow", typeof(StandardDynamicBehaviourModel));
        bowPrefab.tag = "Bow";
        bowPrefab.AddComponent<BowType>();
        var arrowPrefab = CharWorld.Item<ArmsUpMount>("Arrow", typeof(SpearBehaviourModel));
        arrowPrefab.tag = "Arrow";
        CharWorld.Add<ArrowElement>(arrowPrefab, "m_ArrowVisuals", new GameObject[0]);
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var bow = CharWorld.Spawn(bowPrefab, new Vector3(3, 1, 0)).GetComponent<Mount>();
        var arrow = CharWorld.Spawn(arrowPrefab, new Vector3(5, 1, 0)).GetComponent<Mount>();
        EngineHost.Step();
        Stand(girl);
        var scelet = girl.GetComponent<CharacterScelet>();
        var animator = girl.GetComponentInChildren<Animator>();

        scelet.m_RightTrigger.Mount(bow);
        EngineHost.Run(0.5f);
        // Layer weights are read by index. With only the bow held, layer 2 is at full weight. Once
        // the arrow is added, both layer 1 and layer 2 must be at zero during the aim pose.
        Assert.Equal(1f, animator.GetLayerWeight(2));
        scelet.m_LeftTrigger.Mount(arrow);
        EngineHost.Run(0.5f);
        Assert.Equal("BowShotRight", Pose(girl));
        Assert.Equal(0f, animator.GetLayerWeight(1));
        Assert.Equal(0f, animator.GetLayerWeight(2));

        // The shot happens only on the BowShotRight keyframe message. The arrow's height is read
        // right after it, as the baseline for the flight check.
        girl.gameObject.SendMessage("AnimationKeyFrame", "BowShotRight");
        float y = arrow.transform.position.y;
        EngineHost.Run(0.5f);
        Assert.Null(scelet.m_LeftTrigger.GetMounted());
        Assert.Same(bow, scelet.m_RightTrigger.GetMounted());
        Assert.Equal("SpearFly", arrow.GetComponent<BehaviourModelBase>().GetCurModelType());
        // Within half a second of the keyframe the arrow must have risen more than 2 units in the
        // SpearFly model. Meanwhile the bow stays in her right hand and the arm layer weights
        // return.
        Assert.True(arrow.transform.position.y > y + 2f);
        Assert.False(girl.GetComponent<BehaviourDecisionBase>().Get<BowSpearDecisionType>().IsOn());
        Assert.Equal(1f, animator.GetLayerWeight(2));
        Assert.Equal(0f, animator.GetLayerWeight(1));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J15_HatFaceNeckleLegAndHandItems_FitTheirTriggers_AndMakeRoomForEachOther()
    {
        CharWorld.Boot();
        var hatPrefab = CharWorld.Item<HatMount>("Hat", typeof(StandardDynamicBehaviourModel));
        // The hat's anchor child sits 0.3 below its origin. The check after mounting requires that
        // child's world position to equal her Hat11Marker exactly.
        CharWorld.Obj("MHat11Trans", hatPrefab.transform).transform.localPosition = new Vector3(0, -0.3f, 0);
        // The big hat uses a 0.4 offset and sets m_NoGlasses, which is what later clears the face
        // trigger.
        var bigHatPrefab = CharWorld.Item<HatMount>("BigHat", typeof(StandardDynamicBehaviourModel), "m_NoGlasses", true);
        CharWorld.Obj("MHat11Trans", bigHatPrefab.transform).transform.localPosition = new Vector3(0, -0.4f, 0);
        var maskPrefab = CharWorld.Item<FaceMount>("Mask", typeof(StandardDynamicBehaviourModel), "m_MinScale", 0.5f, "m_MaxScale", 1.5f);
        // The mask's L and R points are 0.5 apart. After mounting they must coincide with her left
        // and right eye markers. m_MinScale and m_MaxScale bound the mask's scale to 0.5 through
        // 1.5.
        var l = CharWorld.Obj("L", maskPrefab.transform); l.transform.localPosition = new Vector3(-0.25f, 0, 0);
        var r = CharWorld.Obj("R", maskPrefab.transform); r.transform.localPosition = new Vector3(0.25f, 0, 0);
        CharWorld.Set(maskPrefab.GetComponent<FaceMount>(), "m_Left", l.transform);
        CharWorld.Set(maskPrefab.GetComponent<FaceMount>(), "m_Right", r.transform);
        var necklacePrefab = CharWorld.Item<NeckleMount>("Necklace", typeof(StandardDynamicBehaviourModel));
        CharWorld.Set(necklacePrefab.GetComponent<NeckleMount>(), "m_NeckleBack", CharWorld.Obj("Back", necklacePrefab.transform));
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var spawnAt = new Vector3(4, 1, 0);
        var hat = CharWorld.Spawn(hatPrefab, spawnAt).GetComponent<Mount>();
        var bigHat = CharWorld.Spawn(bigHatPrefab, spawnAt).GetComponent<Mount>();
        var mask = CharWorld.Spawn(maskPrefab, spawnAt).GetComponent<FaceMount>();
        var necklace = CharWorld.Spawn(necklacePrefab, spawnAt).GetComponent<Mount>();
        var shovel = CharWorld.Spawn(CharWorld.Item<ArmsUpMount>("Shovel", typeof(StandardDynamicBehaviourModel)), spawnAt).GetComponent<Mount>();
        var drum = CharWorld.Spawn(CharWorld.Item<BodyMount>("Box", typeof(StandardDynamicBehaviourModel)), spawnAt).GetComponent<Mount>();
        EngineHost.Step();
        Stand(girl);
        var triggers = girl.GetComponentsInChildren<CharacterTrigger>();
        // Single throws unless exactly one trigger of that type exists, so these lookups also
        // check that the character has one hat trigger and one face trigger.
        var hatTrigger = triggers.OfType<HatTrigger>().Single();
        var faceTrigger = triggers.OfType<CharacterFaceTrigger>().Single();
        var scelet = girl.GetComponent<CharacterScelet>();

        // Each item goes only on its own kind of trigger.
        Assert.False(triggers.OfType<CharacterLegTrigger>().Single().CanMount(hat));
        Assert.False(scelet.m_RightTrigger.CanMount(hat));
        Assert.True(hatTrigger.CanMount(hat) && faceTrigger.CanMount(mask));

        hatTrigger.Mount(hat);
        faceTrigger.Mount(mask);
        triggers.OfType<CharacterNeckleTrigger>().Single().Mount(necklace);
        EngineHost.Run(0.5f);
        var marker = girl.GetComponentsInChildren<Transform>().First(t => t.name == "Hat11Marker");
        Assert.Equal(marker.position, hat.transform.Find("MHat11Trans").position);
        var eyes = girl.GetComponentsInChildren<EyesMarker>();
        Assert.Equal(eyes.First(e => e.Name == EyesMarkerType.Left).transform.position, mask.GetLeft().position);
        Assert.Equal(eyes.First(e => e.Name == EyesMarkerType.Right).transform.position, mask.GetRight().position);
        // The necklace's Back child must be hidden once it is worn.
        Assert.False(necklace.transform.Find("Back").gameObject.activeSelf);

        // A hat without room for glasses drops the first hat and the mask to the ground.
        hatTrigger.Mount(bigHat);
        EngineHost.Run(1f);
        Assert.Same(bigHat, hatTrigger.GetMounted());
        Assert.Null(faceTrigger.GetMounted());
        Assert.False(hat.IsMounted() || mask.IsMounted());
        Assert.Same(CharWorld.World, hat.transform.parent);
        Assert.Same(CharWorld.World, mask.transform.parent);
        // With the mask gone, the face trigger's physics body must be disabled, not merely empty.
        Assert.False(faceTrigger.GetComponent<PhysicsBody>().IsEnabled());

        // Something held in both arms empties the hands.
        scelet.m_RightTrigger.Mount(shovel);
        EngineHost.Run(0.5f);
        Assert.Same(shovel, scelet.m_RightTrigger.GetMounted());
        scelet.m_BodyTrigger.Mount(drum);
        EngineHost.Run(1f);
        // The box on the body trigger must empty the right hand, put the shovel back under the
        // world root and turn the both-hands decision on.
        Assert.Null(scelet.m_RightTrigger.GetMounted());
        Assert.Same(CharWorld.World, shovel.transform.parent);
        Assert.True(girl.GetComponent<BehaviourDecisionBase>().Get<BothHandsDecisionType>().IsOn());
        CharWorld.NoErrors();
    }

    [Fact]
    public void J15_DrummerPutInThePanel_PausesTheBandButKeepsThePose()
    {
        CharWorld.Boot();
        CharWorld.Sound("VikingDrums", 4f);
        var drumPrefab = Drum();
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var boy = CharWorld.Girl(new Vector3(1, -1, 0), null, false, "Boy");
        var drum = CharWorld.Spawn(drumPrefab, new Vector3(-2, 0, 0)).GetComponent<Mount>();
        EngineHost.Step();
        Stand(girl);
        Stand(boy);
        girl.GetComponent<CharacterScelet>().m_BodyTrigger.Mount(drum);
        EngineHost.Run(0.5f);
        var loop = drum.GetComponentInChildren<AudioSource>();
        Assert.True(loop.isPlaying && Pose(boy) == "Dancing");

        var model = girl.GetComponent<BehaviourModelBase>();
        // Entering the Selector placement model pauses the drum loop and stops the boy dancing,
        // while the girl keeps the drum pose.
        model.CreatePlacementModel("Selector");
        EngineHost.Run(1f);
        Assert.False(loop.isPlaying);
        Assert.Equal("Idle", Pose(boy));
        Assert.Equal("InstrumentVikingDrums", Pose(girl));

        model.CreatePlacementModel("Selector");                                   // put back in the panel and taken out before its next frame
        // SetParent with worldPositionStays false keeps her local values, so her world position is
        // then set explicitly before IdleGround is entered.
        girl.transform.SetParent(CharWorld.World, false);
        girl.transform.position = new Vector3(-2, -1, 0);
        model.CreatePlacementModel("IdleGround");
        EngineHost.Run(1f);
        Assert.True(loop.isPlaying);
        Assert.Equal("Dancing", Pose(boy));
        Assert.DoesNotContain(girl.GetComponentsInChildren<PhysicsBody>(), b => b.GetHash().Contains("selector"));   // her bodies are on again
        CharWorld.NoErrors();
    }

    [Fact]
    public void J15_StiltsJugglingBallsAndLegWeight_SetThePose_AndKeepTheCharacterOffSeats()
    {
        CharWorld.Boot();
        var stiltsPrefab = CharWorld.Item<KojukaiAM>("Stilts", typeof(StandardDynamicBehaviourModel));
        Part(stiltsPrefab, "LeftStilt", "LeftTrigger");
        Part(stiltsPrefab, "RightStilt", "RightTrigger");
        var ballsPrefab = CharWorld.Item<JugglerBalls>("Balls", typeof(StandardDynamicBehaviourModel));
        // Short and Long are two click circles, radius 0.3 and 0.8, both rooted at the balls
        // object. Only Long must be enabled while the balls are worn.
        var shortBody = CharWorld.Obj("Short", ballsPrefab.transform); var longBody = CharWorld.Obj("Long", ballsPrefab.transform);
        CharWorld.Add<PhysicsSingleCircle>(shortBody, "m_BodyType", PhysicsBodyType.Click, "m_Root", ballsPrefab, "m_Radius", 0.3f);
        CharWorld.Add<PhysicsSingleCircle>(longBody, "m_BodyType", PhysicsBodyType.Click, "m_Root", ballsPrefab, "m_Radius", 0.8f);
        var balls = ballsPrefab.GetComponent<JugglerBalls>();
        CharWorld.Set(balls, "m_Animator", ballsPrefab.AddComponent<Animator>());
        CharWorld.Set(balls, "m_ColliderShort", shortBody.transform);
        CharWorld.Set(balls, "m_ColliderLong", longBody.transform);
        var weightPrefab = CharWorld.Item<LegWeight>("Weight", typeof(StandardDynamicBehaviourModel));
        var chain = CharWorld.Obj("Chain", weightPrefab.transform);
        chain.AddComponent<Animation>().AddClip(new AnimationClip("Struggle", 1f), "Struggle");
        chain.GetComponent<Animation>().clip = chain.GetComponent<Animation>().GetClip("Struggle");
        // The chain's Animation is wrapped in an OptiTwoStateAnimationController, and that
        // controller is what LegWeight receives as m_Animation.
        CharWorld.Set(weightPrefab.GetComponent<LegWeight>(), "m_Animation", CharWorld.Add<OptiTwoStateAnimationController>(chain, "m_Animation", chain.GetComponent<Animation>()));
        CharWorld.Set(weightPrefab.GetComponent<LegWeight>(), "m_MountTransformOff", CharWorld.Obj("Loose", weightPrefab.transform).transform);
        CharWorld.Set(weightPrefab.GetComponent<LegWeight>(), "m_ScaleTransforms", new[] { chain.transform });

        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var at = new Vector3(4, 1, 0);
        var stilts = CharWorld.Spawn(stiltsPrefab, at).GetComponent<Mount>();
        var juggling = CharWorld.Spawn(ballsPrefab, at).GetComponent<JugglerBalls>();
        var weight = CharWorld.Spawn(weightPrefab, at).GetComponent<LegWeight>();
        var bench = Seat<SnapperHolderAnimation>("Bench", new Vector3(6, 0, 0), "Sit");
        EngineHost.Step();
        Stand(girl);
        var body = girl.GetComponent<CharacterScelet>().m_BodyTrigger;
        var snapper = girl.GetComponent<Snapper>();

        // Stilts worn on the body trigger give WalkingStilts and make the bench refuse her
        // snapper.
        body.Mount(stilts);
        EngineHost.Run(0.5f);
        Assert.Equal("WalkingStilts", Pose(girl));
        Assert.False(bench.CanSnap(snapper));

        // Juggling balls mounted on the same body trigger must take the stilts off. While juggling
        // she is still kept off the bench.
        body.Mount(juggling);
        EngineHost.Run(1f);
        Assert.False(stilts.IsMounted());
        Assert.Equal("JugglingBalls", Pose(girl));
        Assert.True(juggling.GetComponent<Animator>().GetBool("Mounted"));
        Assert.True(juggling.transform.Find("Long").GetComponent<PhysicsBody>().IsEnabled());
        Assert.False(juggling.transform.Find("Short").GetComponent<PhysicsBody>().IsEnabled());
        Assert.False(bench.CanSnap(snapper));
        // Forcing every mount off is what lets the bench accept her again after one second.
        body.UnMountForcedAll();
        EngineHost.Run(1f);
        Assert.True(bench.CanSnap(snapper));

        girl.GetComponentInChildren<CharacterLegTrigger>().Mount(weight);
        EngineHost.Run(0.5f);
        Assert.Equal("Chained", Pose(girl));
        Assert.False(weight.transform.Find("Loose").gameObject.activeSelf);
        // This compares floats exactly, so the chain's x scale must be exactly 1.4 while the
        // weight is on her leg.
        Assert.Equal(1.4f, weight.transform.Find("Chain").localScale.x);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J15_PooledInstrument_AfterItsReset_StillPlaysWithItsPan()
    {
        CharWorld.Boot();
        CharWorld.Sound("VikingDrums", 4f);
        // The drum carries a panning of -0.6, which must still apply to its loop after ResetState.
        var drumPrefab = Drum("m_Panning", -0.6f);
        var girl = CharWorld.Girl(new Vector3(-2, -1, 0));
        var drum = CharWorld.Spawn(drumPrefab, new Vector3(-2, 0, 0)).GetComponent<Mount>();
        EngineHost.Step();
        Stand(girl);
        drum.ResetState();                                      // as the save loader resets a pooled object
        girl.GetComponent<CharacterScelet>().m_BodyTrigger.Mount(drum);
        EngineHost.Run(0.5f);
        // Single with isPlaying requires exactly one of the drum's audio sources to be playing.
        // That source's panStereo must equal -0.6 exactly.
        var loop = drum.GetComponentsInChildren<AudioSource>().Single(a => a.isPlaying);
        Assert.Equal(-0.6f, loop.panStereo);
        CharWorld.NoErrors();
    }
}
