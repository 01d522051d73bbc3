// Tests of job J26 (world props), on the scene of InputTests' TestWorld with the pieces of CreatureTests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

public class PropTests
{
    /// <summary>A diamond prefab (behaviour with "Drop", body, scale transform) and its shape prefabs in Resources.</summary>
    static GameObject DiamondPrefab()
    {
        // Registers one shape prefab for every pair of colour and shape number from 1 to
        // Diamond.Size_Count, under the key "DiamondShapes/Diamond_<n>_<colour>". Shape 3 in
        // Green, for example, is registered as "DiamondShapes/Diamond_3_Green". CreateDiamond and
        // CreateRandomDiamond in the later tests pick shapes from this range, so the loop has to
        // cover each number up to Size_Count.
        foreach (Diamond.DiamondColors c in Enum.GetValues(typeof(Diamond.DiamondColors)))
            for (int n = 1; n <= Diamond.Size_Count; n++)
                Resources.Register("DiamondShapes/Diamond_" + n + "_" + c, EngineHost.CreatePrefab("Diamond_" + n + "_" + c));
        // The root prefab collects every component a dropped diamond needs: a behaviour model, a
        // dynamic object with its data asset, a position tracker, a snapper, a click body and the
        // Diamond itself.
        var d = EngineHost.CreatePrefab("Diamond");
        d.AddComponent<DiamondBehaviourModel>();
        // Add attaches the component and fills its named fields from the name–value pairs that
        // follow. Here DynamicObject gets a fresh DataDynamicObject asset, so each call to
        // DiamondPrefab yields its own parameter object.
        Add<DynamicObject>(d, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        d.AddComponent<DynamicPosition>();
        // The Snapper is what lets the vat, the lock, the pay box, the lighthouse and the dragon's
        // jaw hold the diamond through CanSnap and Snap.
        Add<Snapper>(d, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        // A 0.5 by 0.5 click body gives the diamond a surface that taps and drags can hit.
        Body(d, "Click", PhysicsBodyType.Click, Vector2.one * 0.5f);
        // The Diamond scales a child "Scale" transform rather than the root, starting from 1.
        Add<Diamond>(d, "m_Scale", Obj("Scale", d.transform).transform, "m_InitialScale", 1f);
        return d;
    }

    /// <summary>A rock with four stone pieces and three crystals over a fall area, hit through its MineHitTarget.</summary>
    static RocksSplitting Rock(Vector3 at, out GameObject[] rocks, out GameObject[] crystals)
    {
        // The rock hangs from Floors[0] and is then moved to the requested point, so every child
        // made below follows it.
        var go = Obj("Rock", Floors[0]);
        go.transform.position = at;
        // Four stone pieces, Stone0 to Stone3, are children of the rock. The pick test expects all
        // four to be inactive after four seconds of hitting.
        rocks = Enumerable.Range(0, 4).Select(i => Obj("Stone" + i, go.transform)).ToArray();
        // Three crystals, Crystal0 to Crystal2. The pick test expects the first one to have broken
        // away and the third to still be active after the diamonds drop.
        crystals = Enumerable.Range(0, 3).Select(i => Obj("Crystal" + i, go.transform)).ToArray();
        // The crystal creator gets its own fresh diamond prefab. The pick test later reads that
        // prefab back from m_PossibleObjectsToCreate[0] so it can adjust it.
        var creator = Add<CrystalsIC>(Obj("Crystals", go.transform), "m_PossibleObjectsToCreate", new List<GameObject> { DiamondPrefab() });
        // The fall area is a circle of radius 0.5 offset by (2, -1.5) from the rock. For the rock
        // at (4, 3, 0) it is centred at (6, 1.5, 0).
        var fall = Pieces.Circle("FallPlace", go.transform, at + new Vector3(2, -1.5f, 0), 0.5f, PhysicsBodyType.Others);
        // The click zone and the dynamic zone are both 2 by 2 bodies on the rock itself, so a pick
        // held at (4, 3.6) lies inside them.
        var rock = Add<RocksSplitting>(go, "m_RushParticles", ParticleType.RockShards, "m_RushRockAudio", new SoundType("RushRock"),
            "m_RushCrystalAudio", new SoundType("RushCrystal"), "m_RockRushAnimation", Pieces.Anim(Obj("RockRush", go.transform), "RockRush"),
            "m_CrystalRushAnimation", Pieces.Anim(Obj("CrystalRush", go.transform), "CrystalRush"),
            "m_RushEffectPositionTransform", go.transform, "m_SplitParticle", ParticleType.RockShards, "m_CrystalColor", Diamond.DiamondColors.Green,
            "m_Rocks", rocks, "m_Crystals", crystals, "m_Creator", creator, "m_FallPlace", fall,
            "m_ClickZone", Body(go, "ClickZone", PhysicsBodyType.Click, new Vector2(2, 2)),
            "m_DynamicZone", Body(go, "DynamicZone", PhysicsBodyType.DynamicInteraction, new Vector2(2, 2)));
        // MineHitTarget needs the finished RocksSplitting, so it can only be added after the rock
        // component exists.
        Add<MineHitTarget>(go, "m_Rock", rock);
        return rock;
    }

    [Fact]
    public void J26_PickHeldOnTheRockSwingsAndBreaksStonesThenCrystalsDropDiamonds()
    {
        // Both arrays start as null because they are filled through the out parameters inside the
        // Build lambda.
        GameObject[] rocks = null, crystals = null;
        // Rock runs inside Pieces.Build, so the whole rock exists before the pick is made.
        Pieces.Build(r => Rock(new Vector3(4, 3, 0), out rocks, out crystals));
        // FindObjectOfType returns the scene's only CrystalsIC. Its first candidate is the diamond
        // prefab that every dropped diamond is copied from.
        var prefab = TestHost.Get<List<GameObject>>(UnityEngine.Object.FindObjectOfType<CrystalsIC>(), "m_PossibleObjectsToCreate")[0];
        // The idle rotation is changed on the prefab before any diamond exists, so every copy made
        // from it carries the 30 degree pose.
        Set(prefab.GetComponent<DynamicObject>(), "m_IdleRotation", new Vector3(0, 0, 30));   // lands turned to its idle pose
        // The drop sound is set up before any diamond lands. The final check counts the "Audio_"
        // children made from it.
        Sound(DropSounds.Drop);
        // The pick starts at (-2, 3), well away from the rock at (4, 3).
        var pick = Item("Pick", new Vector3(-2, 3, 0));
        // Offset, then Rotor, then Tip is the chain MineTool swings. The rotor's local z angle is
        // what the reset check reads, and the tip is the hit position.
        var offset = Obj("Offset", pick.transform);
        var rotor = Obj("Rotor", offset.transform);
        // The "Edge" dynamic-interaction body is what lets the held pick meet the rock's dynamic
        // zone.
        Body(pick, "Edge", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.6f);
        Add<MineTool>(pick, "m_OffsetTransform", offset.transform, "m_RotorTransform", rotor.transform, "m_HitPosition", Obj("Tip", rotor.transform).transform);
        // One engine step lets the new components start before the first drag.
        EngineHost.Step();

        // The pick is dragged onto the rock and the finger stays down (lift: false), so the pick
        // keeps swinging until the touch ends.
        Drag(new Vector3(-2, 3), new Vector3(4, 3.6f), lift: false);
        // Four seconds of holding should be enough for the four hits the stones take.
        EngineHost.Run(4f);
        Assert.All(rocks, s => Assert.False(s.activeSelf));          // four hits knock the stones off
        // Ten more seconds give the crystals time to break and the diamonds time to fall.
        EngineHost.Run(10f);
        var diamonds = UnityEngine.Object.FindObjectsOfType<Diamond>();
        Assert.NotEmpty(diamonds);
        // Every diamond takes the rock's m_CrystalColor, Green.
        Assert.All(diamonds, d => Assert.Equal(Diamond.DiamondColors.Green, d.GetColor()));
        Assert.All(diamonds, d => Assert.Equal(Diamond.DiamondSize.Small, d.GetSize()));
        // The test expects at least three diamonds, yet it still needs crystal 2 to be active, so
        // the crystals are not all spent at once.
        Assert.True(diamonds.Length >= 3);
        Assert.False(crystals[0].activeSelf, "the first crystal breaks away from the fourth diamond on");
        Assert.True(crystals[2].activeSelf);
        pick.GetComponent<MineTool>().ResetState();                  // a world reset mid-swing puts the pick to rest
        // Four checks 0.2 s apart cover 0.8 s, and the rotor must read exactly 0 degrees at each
        // one.
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Run(0.2f);
            Assert.Equal(0f, rotor.transform.localEulerAngles.z);
        }
        // Lifting the finger at the point where it was held ends the drag that began with lift:
        // false.
        Input.SetTouch(0, Screen(new Vector3(4, 3.6f)), TouchPhase.Ended);
        EngineHost.Run(3f);
        // After three seconds every diamond has to report the "IdleGround" model, so none is still
        // falling.
        Assert.All(diamonds, d => Assert.Equal("IdleGround", Model(d.gameObject)));
        // The range 0 to 1 allows a diamond with no drop sound left, but never two sounds for one
        // diamond.
        Assert.All(diamonds, d => Assert.InRange(d.GetComponentsInChildren<AudioController>().Count(a => a.name == "Audio_" + DropSounds.Drop), 0, 1));   // one drop sound each
        Assert.Empty(Errors);
    }

    [Fact]
    public void J26_CannonStaysOpenWhileAnyProjectileIsStillInside()
    {
        Cannon cannon = null;
        CannonAnimator anim = null;
        Pieces.Build(r =>
        {
            var go = Obj("Cannon", Floors[0]);
            go.transform.position = new Vector3(5, 3, 0);
            // The animator is a child of the cannon and gets an empty particle list. IsReadyToFire
            // is read from it.
            anim = Add<CannonAnimator>(Obj("Animator", go.transform), "m_Animator", go.AddComponent<Animator>(), "m_Particles", new List<Transform>());
            // Only projectiles named "Ball" count as being inside, which is why both items below
            // are named "Ball".
            cannon = Add<Cannon>(go, "m_Animator", anim, "m_ProjectilesNames", new List<string> { "Ball" });
            // The animator's link back to the cannon can only be set once both exist.
            Set(anim, "m_Cannon", cannon);
            // The 2 by 2 trigger around (5, 3) is the barrel. Both drop points, (4.6, 3.6) and
            // (5.4, 3.6), lie inside it.
            Body(go, "Trigger", PhysicsBodyType.DynamicInteraction, new Vector2(2, 2));
        });
        // Two separate balls at x -4 and x -1 can be held by two fingers at the same time.
        GameObject a = Item("Ball", new Vector3(-4, 3, 0)), b = Item("Ball", new Vector3(-1, 3, 0));
        foreach (var ball in new[] { a, b }) Body(ball, "Edge", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.5f);
        EngineHost.Step();

        // Finger 0 carries the first ball into the barrel and keeps holding it.
        Drag(new Vector3(-4, 3), new Vector3(4.6f, 3.6f), finger: 0, lift: false);
        // A single ball inside is enough to open the cannon.
        Assert.True(anim.IsReadyToFire());
        // Finger 1 brings the second ball in while finger 0 still holds the first.
        Drag(new Vector3(-1, 3), new Vector3(5.4f, 3.6f), finger: 1, lift: false);
        bool closed = false;
        // Each of the 20 moves runs from the Lerp point at (i-1)/20 to the one at i/20, along x
        // from 4.6 to -3. For i = 1 that is 4.6 to 4.22, and for i = 20 it is -2.62 to -3.
        for (int i = 1; i <= 20; i++)    // the first ball is taken out again
        {
            Pieces.Move(0, Vector3.Lerp(new Vector3(4.6f, 3.6f), new Vector3(-3, 3.6f), (i - 1) / 20f), Vector3.Lerp(new Vector3(4.6f, 3.6f), new Vector3(-3, 3.6f), i / 20f), 1);
            // closed latches to true if any single frame reports the cannon as not ready, so a
            // brief close also fails the test.
            closed |= !anim.IsReadyToFire();
        }
        Assert.False(closed, "the second ball is still in the barrel");
        // Taking the last ball out to x -6 leaves the barrel empty.
        Pieces.Move(1, new Vector3(5.4f, 3.6f), new Vector3(-6, 3.6f));
        // With no ball inside, the cannon has to close.
        Assert.False(anim.IsReadyToFire());
        Assert.Empty(Errors);
    }

    /// <summary>
    /// Reads the last Volume entry in the element's m_Parameters. Enumerable.Last throws if the
    /// list holds no Volume at all.
    /// </summary>
    static float Volume(AudioElement e) { return Get<List<AudioParameter>>(e, "m_Parameters").OfType<Volume>().Last().Value; }

    [Fact]
    public void J26_ClockTapOpensDoorsChimesAndSpinsHands_TickVolumeComesBackAfterTheChime()
    {
        ClockClick clock = null;
        Transform door = null, minutes = null;
        Pieces.Build(r =>
        {
            // The chime clip is 88200 samples at 44100 Hz, which is 2 seconds. That length decides
            // when the tick volume returns in the checks below.
            Sounds.m_Castle.Add(new CustomSound2 { m_SoundEnum = CastleSounds.Floor3.ClockDingDong, m_AudioClip = AudioClip.Create("DingDong", 88200, 1, 44100, false) });
            var go = Obj("Clock", Floors[0]);
            go.transform.position = new Vector3(3, 5, 0);
            // A 2 by 2 click body centred on (3, 5) takes the taps.
            Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2));
            // Door builds a child that rotates to 90 degrees about z over 0.5 s. The tween starts
            // disabled, so nothing moves until the clock starts it.
            TweenLocalRotation Door(string n)
            {
                var t = Add<TweenLocalRotation>(Obj(n, go.transform), "m_To", new Vector3(0, 0, 90), "duration", 0.5f);
                t.enabled = false;
                return t;
            }
            // Only the left door's transform is kept for the checks. The right door is built
            // inline in the ClockClick call.
            var left = Door("LeftDoor");
            door = left.transform;
            var hands = Obj("Hands", go.transform);
            minutes = Obj("Minutes", hands.transform).transform;
            // ClockTime drives the hours and minutes hands. The minutes transform is kept so the
            // test can see the hands move.
            var time = Add<ClockTime>(hands, "m_Hours", Obj("Hours", hands.transform).transform, "m_Minutes", minutes);
            var fairy = Obj("FairyHolder", go.transform);
            // A one-slot SnapperHolder fills the fairy field with no concurrent holders.
            var sh = Add<SnapperHolder>(fairy, "m_SnapTransforms", new List<Transform> { Obj("Slot", fairy.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            clock = Add<ClockClick>(go, "m_LeftDoorTween", left, "m_RightDoorTween", Door("RightDoor"), "m_ClockTime", time, "m_FairySH", sh,
                "m_FaceAnimator", Pieces.Anim(Obj("Face", go.transform), "Face"), "m_Animation", Pieces.TwoState("Fairy", go.transform));
            // The clock time's link back to the clock can only be set once ClockClick exists.
            Set(time, "m_Clock", clock);
        });
        // The tick element is read from the clock after Build has run. The test expects it to
        // start at volume 0.2.
        var tick = Get<AudioElement>(clock, "m_TickSound");
        Assert.Equal(0.2f, Volume(tick));

        // A tap is a Began touch, one engine step, and then an Ended touch at the same screen
        // point.
        Input.SetTouch(0, Screen(new Vector3(3, 5)), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, Screen(new Vector3(3, 5)), TouchPhase.Ended);
        // The minutes angle is recorded right after the tap, so the later inequality shows the
        // hands turned during the following second.
        var angle = minutes.localEulerAngles.z;
        EngineHost.Run(1f);
        Assert.True(clock.IsOn());
        // The left door reaches its 90 degree target within 1 degree. Its 0.5 s tween fits inside
        // the one second run.
        Assert.Equal(90f, door.localEulerAngles.z, 1f);
        Assert.NotEqual(angle, minutes.localEulerAngles.z);     // the hands spin for show
        Assert.Equal(0.1f, Volume(tick));                        // the tick quiets under the chime...
        // The three seconds since the tap now exceed the 2 second chime clip, so the tick volume
        // is expected back at 0.2.
        EngineHost.Run(2f);
        Assert.Equal(0.2f, Volume(tick));                        // ...and comes back after it

        // A second tap on the same point closes the clock.
        Input.SetTouch(0, Screen(new Vector3(3, 5)), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, Screen(new Vector3(3, 5)), TouchPhase.Ended);
        EngineHost.Run(1f);
        Assert.False(clock.IsOn());
        // The closing tween brings the door back to 0 degrees within 1 degree.
        Assert.Equal(0f, door.localEulerAngles.z, 1f);
        Assert.Empty(Errors);
    }

    static Diamond NewDiamond(GameObject prefab, Vector3 at, int shape, Diamond.DiamondColors color, Diamond.DiamondSize size)
    {
        // The copy is created at the given point with no rotation and scale 1.
        var d = ObjectInstanceCreator.StaticCreateObject(prefab, at, Quaternion.identity, 1f).GetComponent<Diamond>();
        // Passing true to SetParent keeps the world position while the diamond moves under
        // Dynamic[0].
        d.transform.SetParent(Dynamic[0], true);
        // CreateDiamond sets the shape and colour first. ChangeSize then applies the size to that
        // shape.
        d.CreateDiamond(shape, color);
        d.ChangeSize(size);
        return d;
    }

    [Fact]
    public void J26_ColourVatTakesOneBottleAtATime_SaveMidChangeFinishesIt()
    {
        DiamondColorChanger vat = null;
        GameObject prefab = null;
        Pieces.Build(r =>
        {
            prefab = DiamondPrefab();
            var go = Obj("Vat", Floors[0]);
            go.AddComponent<StaticObject>();
            go.transform.position = new Vector3(0, 4, 0);
            var anim = go.AddComponent<Animation>();
            // The idle clip loops, and the snap-change clip plays once.
            anim.AddClip(new AnimationClip("IdleAnimation", 1f) { wrapMode = WrapMode.Loop }, "IdleAnimation");
            anim.AddClip(new AnimationClip("SnapChangeAnimation", 1f), "SnapChangeAnimation");
            // The 1.5 s change clip calls TweenColors at 0.2 s and Change at 1 s. The two-second
            // run that follows the red tap covers both events.
            var change = new AnimationClip("ChangeAnimation", 1.5f);
            change.AddEvent(new AnimationEvent { time = 0.2f, functionName = "TweenColors" });
            change.AddEvent(new AnimationEvent { time = 1f, functionName = "Change" });
            anim.AddClip(change, "ChangeAnimation");
            // Water gives each water layer its own material, so colour changes on one layer do not
            // touch the others.
            MeshRenderer Water(string n) { var m = Obj(n, go.transform).AddComponent<MeshRenderer>(); m.material = new Material(Shader.Find("Sprites/Default")); return m; }
            // The vat is a snapper holder with a single slot. Its animation holds the three clips
            // built above.
            vat = Add<DiamondColorChanger>(go, "m_SnapTransforms", new List<Transform> { Obj("Slot", go.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>(),
                "m_FrontWater", Water("Front"), "m_BackWater1", Water("Back1"), "m_BackWater2", Water("Back2"),
                "m_Bubbles", Obj("Bubbles", go.transform).AddComponent<ParticleSystem>(), "m_Steam", Obj("Steam", go.transform).AddComponent<ParticleSystem>(),
                "m_Animation", anim);
            // The red bottle stands at x -4 and the green one at x 4, both at y 4 beside the vat
            // at x 0.
            foreach (var (n, x, c) in new[] { ("RedBottle", -4f, Diamond.DiamondColors.Red), ("GreenBottle", 4f, Diamond.DiamondColors.Green) })
            {
                var b = Obj(n, Floors[0]);
                b.transform.position = new Vector3(x, 4, 0);
                Body(b, "Click", PhysicsBodyType.Click, Vector2.one);
                // Each bottle points at the same vat and carries the colour it pours.
                Add<DiamondColorChangerBottle>(b, "m_Changer", vat, "m_FrontColor", Color.white, "m_BackColor", Color.white, "m_ColorType", c,
                    "m_Animation", Pieces.Anim(b, "WaterFlowIdle", "WaterFlowStart"));
            }
        });
        // The diamond starts as shape 3, Blue, Normal, so the checks can show that only the colour
        // changes.
        var diamond = NewDiamond(prefab, new Vector3(0, 4, 0), 3, Diamond.DiamondColors.Blue, Diamond.DiamondSize.Normal);
        // Snapping the diamond directly puts it in the vat without a drag.
        vat.Snap(diamond.GetComponent<Snapper>());
        EngineHost.Step();

        Tap(new Vector3(-4, 4));
        // The green tap comes while the red change is still running.
        Tap(new Vector3(4, 4));          // the vat is busy: the green bottle is ignored
        // Two seconds outlast the 1.5 s change clip, so the red change has finished.
        EngineHost.Run(2f);
        Assert.Equal(Diamond.DiamondColors.Red, diamond.GetColor());
        // Shape 3 stays as it was; the vat changes only the colour.
        Assert.Equal(3, diamond.GetShape());

        Tap(new Vector3(4, 4));
        vat.PreSave();                   // an autosave in the middle of the change completes it
        Assert.Equal(Diamond.DiamondColors.Green, diamond.GetColor());
        // The saved state's EnumColor already holds Green, so a load after this save would not
        // lose the change.
        Assert.Equal(Diamond.DiamondColors.Green, (Diamond.DiamondColors)((DiamondColorMicroSaveData)vat.GetState()).EnumColor);

        // ForcedRelease empties the vat without a drag.
        vat.ForcedRelease(diamond.GetComponent<Snapper>());
        // A red tap on the empty vat starts a change with no diamond in it.
        Tap(new Vector3(-4, 4));
        vat.PreSave();                   // with the vat empty, the save finishes only the colours
        // After PreSave nothing is left in progress, and the released diamond keeps the Green it
        // had.
        Assert.False(vat.IsInProgress());
        Assert.Equal(Diamond.DiamondColors.Green, diamond.GetColor());
        Assert.Empty(Errors);
    }

    [Fact]
    public void J26_RandomDiamondsTakeEveryShape_LockTakesOnlyItsShapeSizeAndColourAndLightsUp()
    {
        Diamond_Lock lockSh = null;
        SpriteRenderer lamp = null;
        GameObject prefab = null;
        Pieces.Build(r =>
        {
            prefab = DiamondPrefab();
            // The red palette has two entries, black and red. The lamp colour checked at the end
            // equals the second one.
            Add<MultiDiamondMeshExporter>(Obj("DiamondColors", r.transform), "m_ColorsRed", new Color32[] { Color.black, Color.red });
            var go = Obj("Lock", Floors[0]);
            go.AddComponent<StaticObject>();
            lamp = Obj("Lamp", go.transform).AddComponent<SpriteRenderer>();
            // The lock accepts only shape 3, Red, Normal, and flickers its lamp through
            // SpriteAlphaFlickering.
            lockSh = Add<Diamond_Lock>(go, "m_SnapTransforms", new List<Transform> { Obj("Slot", go.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>(),
                "m_Shape", 3, "m_Color", Diamond.DiamondColors.Red, "m_Size", Diamond.DiamondSize.Normal,
                "m_LightFlickering", lamp.gameObject.AddComponent<SpriteAlphaFlickering>());
            // "Diamond" is added to the lock's snap names. The lock's own CanSnap checks still
            // have to tell diamonds apart.
            Get<DataSnapperHolder>(lockSh, "m_ParameterObject").m_SnapNames.Add("Diamond");
        });
        // A single Blue, Small diamond of shape 1 is reused for every random draw.
        var any = NewDiamond(prefab, Vector3.zero, 1, Diamond.DiamondColors.Blue, Diamond.DiamondSize.Small);
        var shapes = new HashSet<int>();
        // 400 calls to CreateRandomDiamond collect each shape they produce. The coverage check
        // depends on these random draws.
        for (int i = 0; i < 400; i++) { any.CreateRandomDiamond(); shapes.Add(any.GetShape()); }
        // The sorted set has to equal exactly 1 to Size_Count: no shape missing, none outside that
        // range.
        Assert.Equal(Enumerable.Range(1, Diamond.Size_Count), shapes.OrderBy(x => x));
        EngineHost.Step();

        // Each rejected diamond differs from the key in one property only: shape 4, colour Blue,
        // or size Big.
        foreach (var (shape, color, size) in new[] { (4, Diamond.DiamondColors.Red, Diamond.DiamondSize.Normal),
            (3, Diamond.DiamondColors.Blue, Diamond.DiamondSize.Normal), (3, Diamond.DiamondColors.Red, Diamond.DiamondSize.Big) })
            Assert.False(lockSh.CanSnap(NewDiamond(prefab, Vector3.zero, shape, color, size).GetComponent<Snapper>()));
        // The key matches all three of the lock's fields: shape 3, Red, Normal.
        var key = NewDiamond(prefab, Vector3.zero, 3, Diamond.DiamondColors.Red, Diamond.DiamondSize.Normal).GetComponent<Snapper>();
        Assert.True(lockSh.CanSnap(key));
        lockSh.Snap(key);
        // Snapping the right diamond lights the lamp in Color.red.
        Assert.Equal(Color.red, lamp.color);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J26_TrackRunnersTapStartsAsManyRunnersAsSet_IdleSparksReturnWhenAllArrived()
    {
        TrackRunners runners = null;
        ParticleSystem idle = null;
        Pieces.Build(r =>
        {
            var go = Obj("Crater", Floors[0]);
            go.transform.position = new Vector3(0, 3, 0);
            Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2));
            var track = Obj("Track", go.transform);
            // The track has two points, P0 at the crater (0, 3) and P1 four units to the right.
            Obj("P0", track.transform).transform.position = new Vector3(0, 3, 0);
            Obj("P1", track.transform).transform.position = new Vector3(4, 3, 0);
            Add<TrackRunnersSource>(go, "m_Track", track.transform, "m_Speed", 1f);
            var runner = EngineHost.CreatePrefab("Runner");
            runner.AddComponent<TrackRunner>();
            idle = Obj("Idle", go.transform).AddComponent<ParticleSystem>();
            // The runner prefab has only a TrackRunner. Count 3 with intervals of 0.2, and a
            // single idle particle system that the test watches.
            runners = Add<TrackRunners>(go, "m_Prefabs", new[] { runner }, "m_Count", 3, "m_Intervals", 0.2f, "m_IdleParticles", new[] { idle },
                "m_AudioType", new SoundType("Rays"), "m_AudioApearance", new[] { new SoundType("Ray") });
        });
        // One tap on the crater's 2 by 2 click body starts the run.
        Tap(new Vector3(0, 3));
        // All three runners exist as children of the TrackRunners right after the tap.
        Assert.Equal(3, runners.GetComponentsInChildren<TrackRunner>().Length);
        // While runners are out, the idle sparks do not emit.
        Assert.False(idle.emission.enabled);
        EngineHost.Run(5f);
        // After five seconds every runner has been removed.
        Assert.Empty(runners.GetComponentsInChildren<TrackRunner>());
        // With all runners gone, the idle emission is on again.
        Assert.True(idle.emission.enabled);
        Assert.Empty(Errors);
    }

    /// <summary>A tips screen (mirror or TV): MagicTips with one video tip, and the screen's Animation whose opening clip calls Open.</summary>
    static (GameObject, UnityEngine.Video.VideoPlayer) TipsScreen(string name, Vector3 at, string openClip, params string[] clips)
    {
        var go = Obj(name, Floors[0]);
        go.transform.position = at;
        // A 2 by 2 click body centred on the screen's position takes the taps.
        Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2));
        var tipsGo = Obj("Tips", go.transform);
        var video = tipsGo.AddComponent<UnityEngine.Video.VideoPlayer>();
        // MagicTips plays its only scene, "video_tip", through the given VideoPlayer, with a delay
        // time of 1.
        Add<MagicTips>(tipsGo, "m_Scene", tipsGo.transform, "m_Scenes", new[] { "video_tip" }, "m_Camera", tipsGo.AddComponent<Camera>(),
            "m_DelayTime", 1f, "m_VideoPlayer", video);
        var anim = go.AddComponent<Animation>();
        // The opening clip lasts 1 s and calls Open at 0.9 s. The 1 s tip delay counts from that
        // event in the test below.
        var open = new AnimationClip(openClip, 1f);
        open.AddEvent(new AnimationEvent { time = 0.9f, functionName = "Open" });
        anim.AddClip(open, openClip);
        // Each extra clip is added as a 0.5 s clip under its own name.
        foreach (var c in clips) anim.AddClip(new AnimationClip(c, 0.5f), c);
        return (go, video);
    }

    [Fact]
    public void J26_TipVideoStopsWhenMirrorCurtainsOrTheShopTVClose_AndAResetStopsAPendingStart()
    {
        MagicMirror mirror = null;
        ShopTV tv = null;
        UnityEngine.Video.VideoPlayer mirrorVideo = null, tvVideo = null;
        Pieces.Build(r =>
        {
            // The tip video is 3 long. The waits below are chosen around that length.
            Resources.Register("AlvitroTipsVideo/video_tip", new UnityEngine.Video.VideoClip("video_tip", 3));
            PlayerPrefs.SetInt("mirrorFlash", 1);    // hints already seen: their wall-clock flashes would block taps
            PlayerPrefs.SetInt("tvFlashing", 1);
            // The mirror stands at (2, 5). Its opening clip and two extra clips are set up by
            // TipsScreen.
            var (m, mv) = TipsScreen("Mirror", new Vector3(2, 5, 0), "Veidrodis_Open", "Veidrodis_Closed", "mirrorFlash");
            mirror = Add<MagicMirror>(m, "m_MagicTips", m.GetComponentInChildren<MagicTips>(true), "m_Animator", m.GetComponent<Animation>());
            // The TV stands at (-4, 5), clear of the mirror's click body.
            var (t, tvv) = TipsScreen("TV", new Vector3(-4, 5, 0), "TvScreen_Start", "TvScreen_Stop", "tvFlashing");
            tv = Add<ShopTV>(t, "m_MagicTips", t.GetComponentInChildren<MagicTips>(true), "m_Animator", t.GetComponent<Animation>());
            (mirrorVideo, tvVideo) = (mv, tvv);
        });
        // The scene runs 1.5 s before the first taps.
        EngineHost.Run(1.5f);
        Tap(new Vector3(2, 5));
        Tap(new Vector3(-4, 5));
        // Open fires 0.9 s after each tap and the tip starts 1 s later, about 1.9 s in total, so
        // both videos play by 2.5 s.
        EngineHost.Run(2.5f);
        Assert.True(mirrorVideo.isPlaying && tvVideo.isPlaying);
        EngineHost.Run(3f);              // 3 s clip + 0.3: the curtains close
        Assert.False(mirror.IsOn());
        Assert.False(mirrorVideo.isPlaying, "the tip video stops behind the closed curtains");
        EngineHost.Run(2f);              // the TV switches off after 6 s
        Assert.False(tv.IsOn());
        Assert.False(tvVideo.isPlaying);

        // After 1.5 s more, the mirror is tapped open again.
        EngineHost.Run(1.5f);
        Tap(new Vector3(2, 5));
        // At 1.2 s the Open event at 0.9 s has fired, but the 1 s delay that follows it has not
        // run out.
        EngineHost.Run(1.2f);            // the tip is due to start 1 s after the curtains opened
        mirror.PostLoad();               // a load resets the mirror first
        // Two more seconds pass the time when the pending start would have fired.
        EngineHost.Run(2f);
        Assert.False(mirrorVideo.isPlaying);
        Assert.Empty(Errors);
    }

    [Fact]
    public void J26_EnigmaButtonsLightOneAtATime_DiamondPaysTheShopOpenOnceAndTheStateSurvivesALoad()
    {
        EnigmaButton[] buttons = null;
        DShopManager shop = null;
        DShopPayBox pay = null;
        PhysicsBody shelf = null;
        OptiTwoStateAnimationController glass = null;
        GameObject prefab = null;
        Pieces.Build(r =>
        {
            var manager = Add<EnigmaButtonsManager>(Obj("Enigma", Floors[0]));
            // Three buttons sit at x -4, 0 and 4 on y 7, each sharing the same manager as
            // m_Parent.
            buttons = new[] { -4f, 0f, 4f }.Select(x =>
            {
                var b = Obj("Key" + x, Floors[0]);
                b.transform.position = new Vector3(x, 7, 0);
                Body(b, "Click", PhysicsBodyType.Click, Vector2.one);
                return Add<EnigmaButton>(b, "m_Animation", Pieces.TwoState("KeyPress", b.transform), "m_Glow", Obj("Glow", b.transform).AddComponent<MeshRenderer>(),
                    "m_Particles", Obj("Sparks", b.transform).AddComponent<ParticleSystem>(), "m_Highlight", Obj("Light", b.transform).AddComponent<SpriteRenderer>(),
                    "m_Parent", manager);
            }).ToArray();
            // The manager's button list is set after all three exist, so it holds the same
            // instances the test checks.
            Set(manager, "m_Buttons", buttons);

            prefab = DiamondPrefab();
            var shopGo = Obj("DiamondShop", Floors[0]);
            shopGo.AddComponent<StaticObject>();
            var shelves = Obj("Shelves", shopGo.transform);
            // The shelf body lives under "Shelves", the root the shop is given as
            // m_SnapperHoldersRoot. The test reads it to see whether the shelves are reachable.
            shelf = Body(shelves, "ShelfSlot", PhysicsBodyType.SnapperHolder, Vector2.one);
            glass = Pieces.TwoState("Glass", shopGo.transform);
            shop = Add<DShopManager>(shopGo, "m_GlassAnim", glass, "m_SnapperHoldersRoot", shelves.transform);
            var box = Obj("PayBox", shopGo.transform);
            box.transform.position = new Vector3(0, 2, 0);
            // The pay box is a one-slot snapper holder that reports to the shop.
            pay = Add<DShopPayBox>(box, "m_SnapTransforms", new List<Transform> { Obj("Slot", box.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>(), "m_ShopManager", shop);
        });
        // The first key is tapped and then the second, with no wait in between.
        Tap(new Vector3(-4, 7));
        Tap(new Vector3(0, 7));
        EngineHost.Run(1f);
        // Only the second button is lit; the later tap took the light from the first.
        Assert.Equal(new[] { false, true, false }, buttons.Select(b => b.IsOn()));
        // Tapping the lit button again turns it off, which leaves every button off.
        Tap(new Vector3(0, 7));
        EngineHost.Run(1f);
        Assert.All(buttons, b => Assert.False(b.IsOn()));

        // ApplyState with false, followed by PostLoad, is how the test stands in for loading a
        // closed shop.
        shop.ApplyState(new BoolMicroSaveData { ValueB = false });
        shop.PostLoad();                     // a loaded closed shop: the shelves cannot be reached
        Assert.False(shelf.IsEnabled());
        // A Turq, Small diamond of shape 2 is placed half a unit above the pay box at (0, 2).
        var coin = NewDiamond(prefab, new Vector3(0, 2.5f, 0), 2, Diamond.DiamondColors.Turq, Diamond.DiamondSize.Small).GetComponent<Snapper>();
        Assert.True(pay.CanSnap(coin));
        pay.Snap(coin);
        // One second later the shop has to be open, the shelf reachable and the glass animation in
        // its on state.
        EngineHost.Run(1f);
        Assert.True(shop.IsOpen() && shelf.IsEnabled() && glass.GetLastState());
        // Unity's == treats a destroyed object as null, so this checks that the diamond was
        // destroyed.
        Assert.True(coin == null, "the diamond is spent");
        // An identical diamond is refused now that the shop is open, so payment is taken only
        // once.
        Assert.False(pay.CanSnap(NewDiamond(prefab, new Vector3(0, 2.5f, 0), 2, Diamond.DiamondColors.Turq, Diamond.DiamondSize.Small).GetComponent<Snapper>()));

        // The open state is saved, the shop is closed, and the saved state goes back through
        // ApplyState and PostLoad.
        var saved = shop.GetState();
        shop.CloseShop(true);
        shop.ApplyState(saved);
        shop.PostLoad();
        // The restored shop comes back open with the shelf and the glass on again.
        Assert.True(shop.IsOpen() && shelf.IsEnabled() && glass.GetLastState());
        Assert.Empty(Errors);
    }

    /// <summary>What an autosave would write now: the routine's PreSave, the world's save data, then its PostSave.</summary>
    static string SaveJson()
    {
        // A fresh routine object is used only to call its hidden PreSave and PostSave around the
        // build.
        var routine = new SaveLoadRoutineBase();
        // PreSave and PostSave are non-public instance methods, so reflection needs these flags.
        // GetMethod returns null if a name does not match, and Invoke then throws.
        const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // PreSave runs before the JSON is built, so objects that finish their work in PreSave are
        // saved in their finished state.
        typeof(SaveLoadRoutineBase).GetMethod("PreSave", hidden).Invoke(routine, null);
        // FullSaveModule builds the JSON from the current scene.
        var json = new FullSaveModule().BuilSaveJson();
        // PostSave runs after the build, so the scene afterwards is in whatever state the routine
        // leaves after a save.
        typeof(SaveLoadRoutineBase).GetMethod("PostSave", hidden).Invoke(routine, null);
        return json;
    }

    /// <summary>The character panel's tween the save routine hides the panel with.</summary>
    static void SaveReady(GameObject root) { root.transform.Find("CharacterSelection").gameObject.AddComponent<TweenPositionY_NoOrder>(); }

    static DynamicObject[] Spawned(string prefab)
    {
        // Each dynamic object's id is passed through TruncateId, and the result must equal the
        // given prefab name exactly.
        return UnityEngine.Object.FindObjectsOfType<DynamicObject>().Where(d => RegistratorNamesAndIds.TruncateId(d.GetId()) == prefab).ToArray();
    }

    [Fact]
    public void J26_GiftTapUnpacksAfterTheDelayAndDressesTheFigure_ASaveDuringTheDelayKeepsTheContentsWithoutTheBox()
    {
        // Build runs with SaveReady, so the character panel has the tween the save routine uses.
        // SaveJson in this test depends on that.
        Pieces.Build(SaveReady);
        // The figure prefab carries a one-slot holder under "Lap". The assertions later find it on
        // spawned copies with GetComponentInChildren.
        var teddy = ItemPrefab("Teddy");
        var lap = Obj("Lap", teddy.transform);
        Add<SnapperHolder>(lap, "m_SnapTransforms", new List<Transform> { Obj("Slot", lap.transform).transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
        // The bow and the cap are prefabs with Snappers, so the gift can snap them onto the
        // figure.
        var bow = ItemPrefab("Bow");
        Add<Snapper>(bow, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        var cap = ItemPrefab("Cap");
        Add<Snapper>(cap, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        // Gift builds a tappable box whose prefab list starts with the figure, followed by the
        // given pieces. It names "Teddy" as the main object and each piece by its name as a snap
        // object.
        GameObject Gift(string n, Vector3 at, params GameObject[] pieces)
        {
            var g = Item(n, at);
            Add<GiftBox>(g, "m_Animation", Pieces.Anim(g, "GiftIdle", "GiftUnpack"));
            Add<GiftBoxEntity>(g, "m_Prefab", pieces.Prepend(teddy).ToArray(), "m_MainObject", "Teddy", "m_SnapObjects", pieces.Select(p => p.name).ToArray());
            return g;
        }
        // The first gift holds the figure and a bow.
        var first = Gift("GiftA", new Vector3(-3, 1.5f, 0), bow);
        var second = Gift("GiftB", new Vector3(3, 1.5f, 0), bow, cap);   // more pieces than the figure has slots
        EngineHost.Step();

        // Right after the tap nothing has been spawned; unpacking waits for a delay.
        Tap(new Vector3(-3, 1.5f));
        Assert.Empty(Spawned("Teddy"));
        // One second is enough for the first gift to unpack.
        EngineHost.Run(1f);
        Assert.True(first == null);
        var doll = Assert.Single(Spawned("Teddy"));
        // The unpacked figure hangs from Dynamic[0], where dynamic objects live.
        Assert.Same(Dynamic[0], doll.transform.parent);
        // The bow is already snapped into the new figure's holder.
        Assert.Same(doll.GetComponentInChildren<SnapperHolder>(), Spawned("Bow")[0].GetComponent<Snapper>().GetSnapperHolder());

        // The second gift is tapped and saved straight away, inside its delay.
        Tap(new Vector3(3, 1.5f));
        var json = SaveJson();
        // The save already produced the second figure, so two figures exist.
        Assert.Equal(2, Spawned("Teddy").Length);
        // The box name is missing from the save, while every figure and bow id is present.
        Assert.DoesNotContain("GiftB", json);
        Assert.All(Spawned("Teddy").Concat(Spawned("Bow")), t => Assert.Contains(t.GetId(), json));
        // When the delay would have run out, the already emptied box is gone.
        EngineHost.Run(1f);
        Assert.True(second == null);
        // Running the delay does not unpack the second gift again, so there are still two figures.
        Assert.Equal(2, Spawned("Teddy").Length);
        // The cap still exists even though the figure has only one slot.
        Assert.Single(Spawned("Cap"));
        NoErrors();
    }

    [Fact]
    public void J26_EggReleasedOverTheHenHatchesIntoItsCharacter_ASaveMidHatchKeepsTheCharacterWithoutTheEgg()
    {
        HatchingHen hen = null;
        Animator hatcher = null;
        Pieces.Build(r =>
        {
            SaveReady(r);
            // A hints manager with interval 3 and max count 2 is part of the scene the hen needs.
            Add<HintsManager>(Obj("HintsManager", r.transform), "m_Interval", 3, "m_MaxCount", 2);
            var go = Obj("Hen", Floors[0]);
            go.transform.position = new Vector3(4, 3, 0);
            go.AddComponent<StaticObject>();
            go.AddComponent<Animator>();
            // The hen has roll start and end markers, and an Animator that the test reads for the
            // "Hatch" bool.
            Obj("RollStart", go.transform);
            Obj("RollEnd", go.transform);
            // The hatcher child animator is where the egg gets parented while it hatches.
            hatcher = Obj("Hatcher", go.transform).AddComponent<Animator>();
            // The nest body detects an egg dragged over the hen, and the static seat body is what
            // the egg is released onto.
            Body(go, "Nest", PhysicsBodyType.DynamicInteraction, new Vector2(2, 2));
            Body(go, "Seat", PhysicsBodyType.StaticInteraction, new Vector2(2, 2));
            // The hen has no curtain animators.
            hen = Add<HatchingHen>(go, "m_AnimatorsCurtains", new Animator[0]);
            Add<HenHatcher>(hatcher.gameObject, "m_Hen", hen);
        });
        var chick = ItemPrefab("Chick");
        // Egg makes a draggable item tagged "HatchableEgg" with edge and drop bodies. Its creator
        // holds only the chick prefab.
        GameObject Egg(string n, Vector3 at)
        {
            var e = Item(n, at);
            e.tag = "HatchableEgg";
            Body(e, "Edge", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.5f);
            Body(e, "Drop", PhysicsBodyType.StaticInteraction, Vector2.one * 0.5f);
            Add<ObjectInstanceCreatorNoClick>(e, "m_PossibleObjectsToCreate", new List<GameObject> { chick }, "m_InitialScale", 1f);
            return e;
        }
        var egg = Egg("EggA", new Vector3(-3, 1.5f, 0));
        var second = Egg("EggB", new Vector3(-6, 1.5f, 0));
        // One step lets both eggs start before the first drag.
        EngineHost.Step();

        // The egg is dragged over the hen at (4, 3), and the default drag lets go there.
        Drag(new Vector3(-3, 1.5f), new Vector3(4, 3));
        // Releasing the egg over the hen parents it to the hatcher and sets the hen's "Hatch"
        // bool.
        Assert.Same(hatcher.transform, egg.transform.parent);
        Assert.True(hen.GetComponent<Animator>().GetBool("Hatch"));
        hen.SendMessage("RollDownEgg");          // the events of the hen's and the hatcher's clips
        hatcher.SendMessage("HatchEgg");
        // One second after the hatch event, the egg is destroyed and one chick exists.
        EngineHost.Run(1f);
        Assert.True(egg == null);
        Assert.Single(Spawned("Chick"));

        // The second egg goes the same way, but the save is taken before any hatch event.
        Drag(new Vector3(-6, 1.5f), new Vector3(4, 3));
        Assert.Same(hatcher.transform, second.transform.parent);
        var json = SaveJson();
        // The save already produced the second chick, and the egg is left out of the JSON.
        Assert.Equal(2, Spawned("Chick").Length);
        Assert.DoesNotContain("EggB", json);
        NoErrors();
    }

    [Fact]
    public void J26_HookThrownIntoTheWaterGetsACatchAfterAWait_OnTheBankItLiesIdle_ACatchTakenOffLetsItFishAgain()
    {
        FishingLineDynamicBehaviour line = null;
        Transform end = null;
        SnapperHolder hook = null;
        Pieces.Build(r =>
        {
            var rope = Obj("Rope", Floors[0]);
            rope.transform.position = new Vector3(6, 7, 0);
            rope.AddComponent<StaticObject>();
            // The rope system runs 6 iterations under a gravity of -0.004 in y, with stand-by off
            // and a compensation of 1.
            var sys = Add<DynamicVerletSystem>(rope, "m_Iterations", 6, "m_Gravity", new Vector3(0, -0.004f, 0), "m_UseStandBy", false,
                "m_SlaveSystems", new VerletSystem[0], "m_DefaultGameState", "", "m_Compensation", 1f);
            Transform prev = null;
            // Five atoms hang 0.5 apart below the rope at (6, 7). The last one, Atom4, is at (6,
            // 5) and becomes end.
            for (int i = 0; i < 5; i++)
            {
                var a = Obj("Atom" + i, rope.transform);
                a.transform.localPosition = new Vector3(0, -0.5f * i, 0);
                // Only the first atom is stable and positioned from its transform; the other four
                // hang free.
                Add<VerletAtom>(a, "Stable", i == 0, "TransformPositioning", i == 0, "m_Inertion", 0.98f);
                // Each atom after the first is tied to the one before it, which gives four
                // distance constraints.
                if (prev != null) Add<VerletDistanceConstrain>(a, "m_TA", prev, "m_TB", a.transform, "m_Tensile", 0.5f);
                prev = end = a.transform;
            }
            // The default state is saved after every atom and constraint exists.
            sys.SaveDefaultState();
            var handle = Obj("Line", Floors[0]);
            // The handle sits at (4.6, 5.5), the same point as the ground level mark below.
            handle.transform.position = new Vector3(4.6f, 5.5f, 0);
            handle.AddComponent<StaticObject>();
            // The hook hangs from the end atom, so it moves with the rope's tip.
            var hookGo = Obj("Hook", end);
            hook = Add<SnapperHolder>(hookGo, "m_SnapTransforms", new List<Transform> { Obj("Slot", hookGo.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            var edge = Body(hookGo, "HookEdge", PhysicsBodyType.Others, Vector2.one * 0.5f);
            // The hook edge's root is the handle, so hits on the hook resolve to the line.
            Set(edge, "m_Root", handle);
            // The controller moves the end atom at speed 30 and satisfies the constraints while it
            // does.
            var ctl = Add<VerletController>(handle, "m_A", end.GetComponent<VerletAtom>(), "m_System", sys, "m_Speed", 30f, "m_SatisfyConstrains", true,
                "m_SecondaryLimitation", false);
            Add<VerletInteractableObject>(handle, "m_Controller", ctl);
            var fish = ItemPrefab("Fish");
            Add<Snapper>(fish, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
            Transform Mark(string n, Vector3 at) { var m = Obj(n, Floors[0]); m.transform.position = at; return m.transform; }
            // The line keeps to a distance of 5 from the rope. The water level is at y 4.8 and the
            // ground level at the handle's point.
            line = Add<FishingLineDynamicBehaviour>(handle, "m_Origin", rope.transform, "m_Distance", 5f, "m_ControllerTransforms", new Transform[0],
                "m_WaterLevel", Mark("WaterLevel", new Vector3(6, 4.8f, 0)), "m_GroundLevel", Mark("GroundLevel", new Vector3(4.6f, 5.5f, 0)),
                "m_System", sys, "m_Collider", edge);
            // FishingLogic spawns fish from its creator into the hook's holder and plays the hook
            // clips.
            Add<FishingLogic>(handle, "m_Behaviour", line, "m_Creator", Add<ObjectInstanceCreatorNoClick>(Obj("Creator", handle.transform),
                "m_PossibleObjectsToCreate", new List<GameObject> { fish }), "m_SnapperHolder", hook,
                "m_HookAnimation", Pieces.Anim(hookGo, "HookIdle", "HookWave", "HookAnimation1", "HookAnimation2"));
            // The hook's click body is also rooted at the handle, so dragging the hook drags the
            // line.
            Set(Body(hookGo, "Click", PhysicsBodyType.Click, Vector2.one * 0.6f), "m_Root", handle);
            Body(Obj("Pond", Floors[0]), "Water", PhysicsBodyType.Others, new Vector2(7, 5.2f), new Vector2(8.8f, 2.6f));
            Body(Obj("Bank", Floors[0]), "GroundCollider", PhysicsBodyType.Others, new Vector2(1.6f, 1), new Vector2(4.6f, 5.3f));
        });
        line.PostLoad();                                  // a world load lays the line on the ground
        EngineHost.Run(1f);
        Assert.Equal("GroundIdle", line.GetCurModelType());
        // After the load the end atom lies within 0.05 of the handle's point on the bank.
        Assert.True(Vector2.Distance(end.position, new Vector2(4.6f, 5.5f)) < 0.05f);

        // The hook is dragged out to (7, 6.2) and dropped, and the model becomes "WaterIdle".
        Drag(new Vector3(4.6f, 5.5f), new Vector3(7, 6.2f));
        EngineHost.Run(1f);
        Assert.Equal("WaterIdle", line.GetCurModelType());
        EngineHost.Run(6f);                               // a catch within 3 to 6 s
        Assert.Equal("SnappedFish", line.GetCurModelType());
        Assert.Single(Spawned("Fish"));
        // The caught fish is snapped onto the hook's holder.
        Assert.Same(hook, Spawned("Fish")[0].GetComponent<Snapper>().GetSnapperHolder());

        Drag(end.position, new Vector3(-3, 3));           // the catch is taken off the hook
        // Dragging the fish away from the end point leaves it with no holder.
        Assert.Null(Spawned("Fish")[0].GetComponent<Snapper>().GetSnapperHolder());
        // The drag starts 0.25 above the end atom, on the hook, and drops it at (4.6, 5.6) on the
        // bank.
        Drag(end.position + new Vector3(0, 0.25f), new Vector3(4.6f, 5.6f));     // the hook is laid on the bank
        EngineHost.Run(1f);
        Assert.Equal("GroundIdle", line.GetCurModelType());
        // Thrown in again, a second catch arrives within seven seconds.
        Drag(end.position, new Vector3(7, 6.2f));         // thrown again: a new catch
        EngineHost.Run(7f);
        Assert.Equal(2, Spawned("Fish").Length);
        NoErrors();
    }

    [Fact]
    public void J26_ShipDraggedALittleSailsBackToTheDock_FarSailsOut_AfterALoadItIsDockedAndTheSignPostSailsItOut()
    {
        GameObject ship = null;
        ShipMoving moving = null;
        OptiTwoStateAnimationController anchor = null;
        Pieces.Build(r =>
        {
            ship = Obj("Ship", Floors[0]);
            ship.transform.position = new Vector3(-4, 2, 0);
            ship.AddComponent<StaticObject>();
            // The ship sails to the right for an out distance of 12, so from x -4 it ends at x 8.
            Add<ShipDynamicBehaviourModel>(ship, "m_RightDirection", true, "m_OutDistance", 12f);
            anchor = Pieces.TwoState("Anchor", ship.transform);
            // The ship moves with a sails animation, an anchor animation and sounds for lowering
            // and raising the anchor.
            moving = Add<ShipMoving>(ship, "m_Sails", Pieces.TwoState("Sails", ship.transform), "m_Anchor", anchor,
                "m_AnchorDownAudio", new SoundType("AnchorDown"), "m_AnchorUpAudio", new SoundType("AnchorUp"));
            Body(ship, "Click", PhysicsBodyType.Click, new Vector2(3, 2));
            var post = Obj("SignPost", Floors[0]);
            post.transform.position = new Vector3(-9, 2, 0);
            Body(post, "Click", PhysicsBodyType.Click, Vector2.one);
            // The sign post has a 1 by 1 click body at (-9, 2) and drives the same ShipMoving.
            Add<ShipSignPostButton>(post, "m_Ship", moving);
        });
        var model = ship.GetComponent<ShipDynamicBehaviourModel>();
        moving.PostLoad();                       // the world's load docks the ship
        EngineHost.Run(1f);
        // Docked means the anchor animation is in its on state.
        Assert.True(anchor.GetLastState());

        // A drag of only one unit is too short to send the ship out.
        Drag(new Vector3(-4, 2), new Vector3(-3, 2));
        Assert.False(anchor.GetLastState(), "under way the anchor is up");
        EngineHost.Run(6f);
        // Six seconds bring the ship back to x -4 within 0.05.
        Assert.Equal(-4f, ship.transform.position.x, 0.05f);
        Assert.True(anchor.GetLastState());

        // A four-unit drag with the finger still down starts "SailOut".
        Drag(new Vector3(-4, 2), new Vector3(0, 2), lift: false);
        Assert.Equal("SailOut", model.GetCurModelType());
        EngineHost.Run(8f);
        // After eight seconds the ship is at -4 + 12 = 8 within 0.1.
        Assert.Equal(8f, ship.transform.position.x, 0.1f);
        // The finger is lifted only once the ship is out.
        Input.SetTouch(0, Screen(new Vector3(0, 2)), TouchPhase.Ended);
        EngineHost.Step();

        moving.PostLoad();                       // a load brings it back fast, docked
        EngineHost.Run(8f);
        // The load puts the ship back at x -4 with the anchor down.
        Assert.Equal(-4f, ship.transform.position.x, 0.05f);
        Assert.True(anchor.GetLastState());
        // Inputs are switched on before the sign-post tap is read.
        InputProcess.Instance.EnableInputs(true);
        Tap(new Vector3(-9, 2));
        // A sign-post tap starts "SailOut" just as a long drag does.
        Assert.Equal("SailOut", model.GetCurModelType());
        NoErrors();
    }

    [Fact]
    public void J26_CatapultKeepsItsLoadThroughASave_ATapThrowsIt_ASaveInFlightDropsTheThrownRock()
    {
        CatapultAnimator thrower = null;
        SnapperHolder bucket = null;
        PhysicsBody seat = null;
        Pieces.Build(r =>
        {
            SaveReady(r);
            var go = Obj("Catapult", Floors[0]);
            go.transform.position = new Vector3(4, 2, 0);
            go.AddComponent<StaticObject>();
            // The click body is 2 by 1, offset -1.5 in x from the catapult at (4, 2), which puts
            // its centre at (2.5, 2), where the taps land.
            Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 1), new Vector2(-1.5f, 0));
            var b = Obj("Bucket", go.transform);
            // The bucket sits at (5, 3) as a one-slot holder with a "Seat" body.
            b.transform.position = new Vector3(5, 3, 0);
            bucket = Add<SnapperHolder>(b, "m_SnapTransforms", new List<Transform> { Obj("Slot", b.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            seat = Body(b, "Seat", PhysicsBodyType.SnapperHolder, Vector2.one);
            var a = Obj("Arm", go.transform);
            // The arm's animator knows the bucket and its seat, and Catapult drives this animator.
            thrower = Add<CatapultAnimator>(a, "m_Animator", a.AddComponent<Animator>(), "m_SnapperHolder", bucket, "m_SnapperCollider", seat);
            Add<Catapult>(go, "m_Animator", thrower);
        });
        var rock = ItemPrefab("Rock");
        Add<Snapper>(rock, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        // Load creates a rock and snaps it straight into the bucket with FastSnap.
        Snapper Load()
        {
            var s = ObjectInstanceCreator.StaticCreateObject(rock).GetComponent<Snapper>();
            bucket.FastSnap(s);
            return s;
        }
        var first = Load();
        EngineHost.Step();

        Assert.Contains(first.GetParentObject().GetId(), SaveJson());   // an autosave keeps the loaded rock
        EngineHost.Step();
        // After the save the rock is still there and still in the bucket.
        Assert.True(first != null && first.GetSnapperHolder() == bucket);

        Tap(new Vector3(2.5f, 2));
        // While the throw runs the catapult is busy and the seat is off, so nothing can be snapped
        // in.
        Assert.True(thrower.IsBusy());
        Assert.False(seat.IsEnabled());
        thrower.SendMessage("Anim_FlightEnd");                         // the throw clip's events
        thrower.SendMessage("Anim_End");
        // After the throw's end events and one step, the rock is destroyed and the seat is back
        // on.
        EngineHost.Step();
        Assert.True(first == null);
        Assert.False(thrower.IsBusy());
        Assert.True(seat.IsEnabled());

        // A second rock is loaded and thrown, and the save comes before its end events.
        var second = Load();
        Tap(new Vector3(2.5f, 2));
        var json = SaveJson();                                          // saved in flight: the rock is gone
        Assert.DoesNotContain(second.GetParentObject().GetId(), json);
        // The save also ends the throw, so the catapult is idle and the seat is on again.
        Assert.False(thrower.IsBusy());
        Assert.True(seat.IsEnabled());
        NoErrors();
    }

    [Fact]
    public void J26_WallDragonButtonSendsTheDragonOutAndBack_ItsMouthGivesItsDiamondOnceEvenAcrossALoad()
    {
        PandoraWallDragonButton button = null;
        WallDragonMouthObject mouth = null;
        WallDragonSnapperHolder jaw = null;
        Transform target = null, anim = null, start = null;
        Pieces.Build(r =>
        {
            var prefab = DiamondPrefab();
            var go = Obj("WallDragon", Floors[0]);
            go.AddComponent<StaticObject>();
            Transform Mark(string n, Vector3 at) { var m = Obj(n, go.transform); m.transform.position = at; return m.transform; }
            // Target and Start both begin at (0, 6), while Animated sits at (3, 7), the point the
            // target reaches when the dragon is out.
            target = Mark("Target", new Vector3(0, 6, 0));
            anim = Mark("Animated", new Vector3(3, 7, 0));
            start = Mark("Start", new Vector3(0, 6, 0));
            // Four neck marks run from x -3 to 0 at y 6. LineOnTransforms draws through them with
            // 4 Hermite points.
            var neck = Enumerable.Range(0, 4).Select(k => Mark("Neck" + k, new Vector3(-3 + k, 6, 0))).ToArray();
            var line = Add<LineOnTransforms>(neck[0].gameObject, "m_Transforms", neck, "m_HermitePointsCount", 4,
                "m_LineRenderer", neck[0].gameObject.AddComponent<LineRenderer>());
            var head = Mark("Head", new Vector3(0, 6, 0));
            // The controller's m_To is the same Target transform, and the head turns at 90 degrees
            // per second.
            var ctl = Add<PandoraWallDragonController>(go, "m_TargetTransform", target, "m_AnimationTransform", anim, "m_StartTransform", start,
                "m_DragTransform", Mark("Drag", new Vector3(0, 6, 0)), "m_RotationTransform", head, "m_To", target, "m_AngleSpeed", 90f, "m_Line", line);
            // The Drag mark gets a VerletAtom.
            ctl.transform.Find("Drag").gameObject.AddComponent<VerletAtom>();
            // The jaw holder is on the head and has a slot of its own, so the diamond follows the
            // head.
            jaw = Add<WallDragonSnapperHolder>(head.gameObject, "m_SnapTransforms", new List<Transform> { Obj("Slot", head).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            // The mouth creates diamonds from the prefab into the jaw.
            mouth = Add<WallDragonMouthObject>(Obj("Mouth", head), "m_PossibleObjectsToCreate", new List<GameObject> { prefab }, "m_Holder", jaw, "m_InitialScale", 1f);
            var b = Obj("Key", Floors[0]);
            b.transform.position = new Vector3(-6, 7, 0);
            Body(b, "Click", PhysicsBodyType.Click, Vector2.one);
            Add<EnigmaButtonActionWait>(b, "m_PhysicsTransforms", new Transform[0]);
            // The button is an enigma button with an action wait, tied to the controller and the
            // mouth.
            button = Add<PandoraWallDragonButton>(b, "m_Animation", Pieces.TwoState("KeyPress", b.transform), "m_Glow", Obj("Glow", b.transform).AddComponent<MeshRenderer>(),
                "m_Particles", Obj("Sparks", b.transform).AddComponent<ParticleSystem>(), "m_Highlight", Obj("Light", b.transform).AddComponent<SpriteRenderer>(),
                "m_Parent", Add<EnigmaButtonsManager>(Obj("Enigma", Floors[0])), "m_ActionWait", b.GetComponent<EnigmaButtonActionWait>(),
                "m_Controller", ctl, "m_MouthObject", mouth);
            // The manager the button was given as m_Parent gets this button as its only member.
            Set(Get<EnigmaButtonsManager>(button, "m_Parent"), "m_Buttons", new EnigmaButton[] { button });
        });
        button.PostLoad();                                // the world's load: closed, a diamond in the mouth
        EngineHost.Step();
        // The diamond in the jaw is read right after the load and the step, and must carry a
        // Diamond.
        var first = jaw.GetAnySnappedSnapper();
        Assert.NotNull(first);
        Assert.NotNull(first.GetComponent<Diamond>());

        Tap(new Vector3(-6, 7));
        // After 1.5 s the target has reached the animated point.
        EngineHost.Run(1.5f);
        Assert.True(button.IsOn());
        Assert.Equal(anim.position, target.position);     // out on its animated path
        Tap(new Vector3(-6, 7));
        // Two seconds after the second tap the target is back at Start.
        EngineHost.Run(2f);
        Assert.False(button.IsOn());
        Assert.Equal(start.position, target.position);
        // Going out and back does not replace the diamond; the same snapper is still in the jaw.
        Assert.Same(first, jaw.GetAnySnappedSnapper());   // still the one diamond

        // The diamond is dragged away to (-12, 3), which empties the jaw.
        Drag(first.transform.position, new Vector3(-12, 3));
        Assert.Null(jaw.GetAnySnappedSnapper());
        var saved = mouth.GetState();                     // a save, then the world is loaded afresh
        mouth.ResetState();
        mouth.ApplyState(saved);
        button.PostLoad();
        // After the reload the jaw is still empty, so the mouth gives its diamond only once.
        Assert.Null(jaw.GetAnySnappedSnapper());
        NoErrors();
    }

    /// <summary>What a world load does to a scene object: PreLoad, reset, the saved state if there is one, PostLoad.</summary>
    static void Reload(InteractableObject c, StateMicroSaveData saved)
    {
        // The load order is PreLoad, ResetState, ApplyState and PostLoad. A null state leaves the
        // object as ResetState left it.
        c.PreLoad();
        c.ResetState();
        if (saved != null) c.ApplyState(saved);
        c.PostLoad();
    }

    [Fact]
    public void J26_TapsToggleDoorChestDrawerTorchAndDiscoBall_ALoadBringsBackWhatWasSaved()
    {
        Doors door = null;
        PhysicsBody closed = null, opened = null, inChest = null, inDrawer = null;
        ChestState chest = null;
        BedsideTable drawer = null;
        Torch torch = null;
        ParticleSystem flames = null, smoke = null;
        DiscoBall disco = null;
        Transform glow = null, rotator = null;
        Pieces.Build(r =>
        {
            // Prop puts an object at the given x on y 5 with a 1 by 1 click body. The five props
            // stand at x -12, -7, -2, 3 and 8, so their bodies do not overlap.
            GameObject Prop(string n, float x) { var g = Obj(n, Floors[0]); g.transform.position = new Vector3(x, 5, 0); Body(g, "Click", PhysicsBodyType.Click, Vector2.one); return g; }
            var d = Prop("Door", -12);
            closed = Body(d, "Closed", PhysicsBodyType.StaticInteraction, Vector2.one);
            opened = Body(d, "Opened", PhysicsBodyType.StaticInteraction, Vector2.one);
            // The door swings between 0 and 90 degrees. It switches between a closed and an open
            // collider, and both are off while it moves.
            door = Add<Doors>(d, "m_ColliderClosed", closed, "m_ColliderOpened", opened, "m_TargetAngle", 90f, "m_InitAngle", 0f,
                "m_OpenSound", new SoundType("DoorOpen"), "m_CloseSound", new SoundType("DoorClose"));
            var c = Prop("Chest", -7);
            var contents = Obj("Contents", c.transform);
            inChest = Body(contents, "Shelf", PhysicsBodyType.SnapperHolder, Vector2.one);
            // The chest's contents root holds the shelf body and is scaled to zero when the chest
            // closes.
            chest = Add<ChestState>(c, "m_ObjectsSH", contents, "m_Animator", Pieces.TwoState("Lid", c.transform));
            var t = Prop("Table", -2);
            var box = Obj("Drawer", t.transform);
            // The drawer slides to local (0, -1, 0) over 0.4 s. The tween starts disabled, and
            // BedsideTable toggles the drawer object.
            var slide = Add<TweenLocalPosition>(box, "m_To", new Vector3(0, -1, 0), "duration", 0.4f);
            slide.enabled = false;
            inDrawer = Body(box, "Inside", PhysicsBodyType.SnapperHolder, Vector2.one);
            drawer = Add<BedsideTable>(t, "m_Tween", slide, "m_ComponentsToToggle", new List<GameObject> { box },
                "m_OpenSoundType", new SoundType("DrawerOpen"), "m_CloseSoundType", new SoundType("DrawerClose"));
            var h = Prop("Torch", 3);
            glow = Obj("Glow", h.transform).transform;
            // The torch glow starts at scale zero, as an unlit torch.
            glow.localScale = Vector3.zero;
            flames = Obj("Flames", h.transform).AddComponent<ParticleSystem>();
            smoke = Obj("GoOutParticle", h.transform).AddComponent<ParticleSystem>();
            torch = Add<Torch>(h, "m_GlowParent", glow);
            var b = Prop("Disco", 8);
            rotator = Obj("Rotator", b.transform).transform;
            MeshRenderer Mesh(string n) { var m = Obj(n, b.transform).AddComponent<MeshRenderer>(); m.sharedMaterial = new Material(Shader.Find("Sprites/Default")); return m; }
            // The disco ball rotates at 90 degrees per second and has its own meshes for the ball
            // and the lights.
            disco = Add<DiscoBall>(b, "m_Rotator", rotator, "m_Particles", Obj("Sparks", b.transform).AddComponent<ParticleSystem>(),
                "m_SimulationSpace", Obj("Space", b.transform).transform, "m_RotationSpeed", 90f, "m_SimulationSpeed", 1f, "m_Renderer", Mesh("Ball"),
                "m_LightsRenderer", Mesh("Lights"), "m_LightsIntensity", 1f, "m_AudioDestination", b.transform);
        });
        flames.EnableEmission(false);                                   // an unlit torch, as its prefab holds it
        smoke.Stop();
        // The five props are tapped in order from left to right.
        foreach (var x in new[] { -12f, -7, -2, 3, 8 }) Tap(new Vector3(x, 5));
        Assert.False(opened.IsEnabled() || closed.IsEnabled(), "the door is swinging");
        EngineHost.Run(1f);
        // After one second the door has turned to 90 degrees about y.
        Assert.Equal(90f, door.transform.localEulerAngles.y, 1f);
        Assert.True(opened.IsEnabled() && !closed.IsEnabled());
        Assert.False(chest.IsOpen());                                   // a chest starts open: the tap closes it
        // A closed chest scales its contents to zero, and their shelf is off.
        Assert.Equal(Vector3.zero, chest.transform.Find("Contents").localScale);
        Assert.False(inChest.IsEnabled());
        // The drawer is out at (0, -1, 0) and its inside body is on.
        Assert.Equal(new Vector3(0, -1, 0), inDrawer.transform.parent.localPosition);
        Assert.True(inDrawer.IsEnabled());
        // A lit torch emits flames, shows no smoke, and has its glow at full scale.
        Assert.True(flames.emission.enabled && !smoke.isPlaying);
        Assert.Equal(Vector3.one, glow.localScale);
        Assert.True(disco.IsOn());
        // The disco ball is on and has already turned away from 0 degrees.
        Assert.NotEqual(0f, rotator.localEulerAngles.y);

        // The state of each of the four props is saved while the door is open, the chest closed,
        // the drawer out and the torch lit. All four states must be non-null.
        var saved = new InteractableObject[] { door, chest, drawer, torch }.Select(o => o.GetState()).ToArray();
        Assert.All(saved, Assert.NotNull);
        Tap(new Vector3(3, 5));                                         // the torch goes out in a puff of smoke
        // Put out, the torch reports a null state.
        Assert.Null(torch.GetState());
        Assert.True(smoke.isPlaying);
        Tap(new Vector3(-2, 5));
        EngineHost.Run(1f);
        // The closed drawer also reports a null state, and its inside body is off.
        Assert.Null(drawer.GetState());
        Assert.False(inDrawer.IsEnabled());

        var all = new InteractableObject[] { door, chest, drawer, torch };
        // Each prop is reloaded with the state saved for it, in the same order as the saved array.
        for (int k = 0; k < all.Length; k++) Reload(all[k], saved[k]);
        EngineHost.Run(1f);
        // The reload brings back everything that was saved: the open door, the closed chest, the
        // open drawer and the lit torch.
        Assert.Equal(90f, door.transform.localEulerAngles.y, 1f);
        Assert.True(opened.IsEnabled() && !closed.IsEnabled());
        Assert.False(chest.IsOpen() || inChest.IsEnabled());
        Assert.True(inDrawer.IsEnabled());
        Assert.True(flames.emission.enabled);
        NoErrors();
    }

    [Fact]
    public void J26_WhatStandsOnTheLiftRidesItToTheNextFloor_AFloorWhereTheLiftCannotStopLeavesItWhereItIs()
    {
        Transform platform = null;
        Pieces.Build(r =>
        {
            var go = Obj("Lift", r.transform);
            platform = Obj("Platform", go.transform).transform;
            // The platform starts at local (-6, 1).
            platform.localPosition = new Vector3(-6, 1, 0);
            // The deck polygon is 4 wide and 0.5 high on the platform, so a load rests at a height
            // of 1.5.
            var deck = GroundPolygon("Deck", platform, new Vector2(-6, 1), new[] { V(-2, 0), V(2, 0), V(2, 0.5f), V(-2, 0.5f) });
            var load = Obj("Load", platform);
            load.AddComponent<PositionHub>();
            // Objects that land on the deck are redirected under the Load transform, which has a
            // PositionHub, so they ride with the platform.
            deck.gameObject.AddComponent<GravityParentRedirect>().m_RedirectTransform = load.transform;
            // The floor heights are 1, 13 and -1000. Index 1 is 13 and index 2 is -1000.
            Add<Elevator>(go, "m_ElevatorFloorPosition", new List<float> { 1, 13, -1000 }, "m_Transform", platform, "m_ElevatorCollider", deck.transform,
                "m_LoopSound", new SoundType("LiftLoop"), "m_EndSound", new SoundType("LiftEnd"), "m_StartSound", new SoundType(""));
        });
        var box = Item("Box", new Vector3(0, 3, 0));
        EngineHost.Step();
        // The box is dragged onto the deck at (-6, 3.5) and dropped.
        Drag(new Vector3(0, 3), new Vector3(-6, 3.5f));
        EngineHost.Run(1f);
        Assert.Equal("IdleGround", Model(box));
        // The box lands at 1 + 0.5 = 1.5.
        Assert.Equal(1.5f, box.transform.position.y, 0.05f);

        var lifts = RegisterManager.Instance.GetComponent<ElevatorsRegistrator>();
        // MoveToFloor(1) sends the lift toward height 13.
        lifts.MoveToFloor(1, false);
        EngineHost.Run(1f);
        lifts.MoveToFloor(1, false);                // asked again on the way: it goes on
        EngineHost.Run(4f);
        Assert.Equal(13f, platform.localPosition.y, 0.01f);
        // On arrival the box is at 13 + 0.5 = 13.5, and its game position reads the same.
        Assert.Equal(13.5f, box.transform.position.y, 0.05f);
        Assert.Equal(13.5f, box.GetComponent<DynamicPosition>().GetGamePosition().y, 0.05f);
        // Floor 2 at -1000 is one the lift cannot stop at, so the platform stays at 13.
        lifts.MoveToFloor(2, false);
        EngineHost.Run(4f);
        Assert.Equal(13f, platform.localPosition.y, 0.01f);
        NoErrors();
    }

    [Fact]
    public void J26_ClosetArrowHeldScrollsTheStripToItsEndAndBounces_ItemsOutsideTheWindowHide_TheSavedPlaceComesBack()
    {
        Closet closet = null;
        Transform strip = null;
        CameraClipEntity first = null, last = null;
        Pieces.Build(r =>
        {
            // The drawer-close sound is set up so that the bounce at the end of the strip has a
            // sound to play.
            Sound(CastleSounds.DrawerClose);
            var go = Obj("Closet", Floors[0]);
            Transform Mark(string n, Transform p, Vector3 at) { var m = Obj(n, p); m.transform.position = at; return m.transform; }
            // The window runs from (-2, 2) to (2, 6), which makes it 4 wide.
            var lb = Mark("LeftBottom", go.transform, new Vector3(-2, 2, 0));
            var rt = Mark("RightTop", go.transform, new Vector3(2, 6, 0));
            strip = Mark("Strip", go.transform, new Vector3(-2, 4, 0));
            // Item puts a 1 by 1 clip entity on the strip at the given x and y 4.
            CameraClipEntity Item(float x) { var e = Mark("Item" + x, strip, new Vector3(x, 4, 0)); return Add<CameraClipEntity>(e.gameObject, "m_Size", Vector2.one); }
            first = Item(-1);
            // The item at x 7 starts outside the window and the item at x -1 starts inside it.
            last = Item(7);
            var clip = Add<CameraClipContainer>(strip.gameObject, "m_LeftBottom", lb, "m_RightTop", rt);
            // The strip's Left and Right marks are at x -2 and 8, which makes it 10 wide.
            closet = Add<Closet>(go, "m_LeftBottom", lb, "m_RightTop", rt, "m_Left", Mark("Left", strip, new Vector3(-2, 4, 0)),
                "m_Right", Mark("Right", strip, new Vector3(8, 4, 0)), "m_ScrollSpeed", 0.1f, "m_ScrollTransform", strip, "m_ClipContainer", clip,
                "m_HidersTransform", Obj("Hiders", go.transform).transform);
            var arrow = Obj("RightArrow", Floors[0]);
            arrow.transform.position = new Vector3(5, 4, 0);
            Body(arrow, "Click", PhysicsBodyType.Click, Vector2.one);
            // The arrow at (5, 4) scrolls in direction -1, moving the strip to the left.
            Add<ClosetButton>(arrow, "m_Closet", closet, "m_Direction", -1f);
        });
        Assert.Equal(Vector3.one, first.transform.localScale);
        Assert.Equal(Vector3.zero, last.transform.localScale);          // beyond the window's right edge

        // The touch begins on the arrow and stays down through the runs below.
        Input.SetTouch(0, Screen(new Vector3(5, 4)), TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Run(0.3f);
        Assert.InRange(strip.position.x, -5f, -2.1f);                    // on its way, gathering speed
        EngineHost.Run(3f);
        // The strip moves from -2 to -8, a shift of -6. That puts the Right mark at 8 - 6 = 2, the
        // window's right edge.
        Assert.Equal(-8f, strip.position.x, 0.01f);                       // at the end (10 wide in a 4 wide window), bounced back
        Assert.True(Plays(closet.transform, CastleSounds.DrawerClose));
        // After the shift the first item is at -7 and hidden, while the last is at 1 and shown.
        Assert.Equal(Vector3.zero, first.transform.localScale);
        Assert.Equal(Vector3.one, last.transform.localScale);
        Input.SetTouch(0, Screen(new Vector3(5, 4)), TouchPhase.Ended);
        EngineHost.Step();

        var saved = closet.GetState();
        // Applying 0 and running PostLoad puts the strip back at its start of -2.
        closet.ApplyState(new FloatMicroSaveData { ValueF = 0 });
        closet.PostLoad();
        Assert.Equal(-2f, strip.position.x, 0.01f);
        // Reloading the saved state restores -8, along with the item visibility that goes with it.
        Reload(closet, saved);
        Assert.Equal(-8f, strip.position.x, 0.01f);
        Assert.Equal(Vector3.one, last.transform.localScale);
        NoErrors();
    }

    [Fact]
    public void J26_WheelbarrowFollowsTheFingerAlongItsTrack_CoastsOnAfterAFling_ALoadPutsItBackWhereItWasSaved()
    {
        WheelBarrowBehaviourModel barrow = null;
        Pieces.Build(r =>
        {
            var go = Obj("Wheelbarrow", Floors[0]);
            go.transform.position = new Vector3(0, 3, 0);
            go.AddComponent<StaticObject>();
            var track = Add<OptiMomentFactorAnimation>(Obj("Track", go.transform), "m_Animation", Pieces.Anim(Obj("Path", go.transform), "Roll"));
            Transform Mark(string n, float x) { var m = Obj(n, go.transform); m.transform.position = new Vector3(x, 3, 0); return m.transform; }
            // The track runs from x -6 to x 6, which makes it 12 long. Loading puts the barrow at
            // its saved place.
            barrow = Add<WheelBarrowBehaviourModel>(go, "m_MoveSound", new SoundType("Wheel"), "m_AudioTransform", go.transform, "m_Left", Mark("Left", -6),
                "m_Right", Mark("Right", 6), "m_Animation", track, "m_InitialPlaceAtLoad", true);
            // A 12 by 2 click body covers the whole track.
            Body(go, "Click", PhysicsBodyType.Click, new Vector2(12, 2));
        });
        // The finger drags from -3 to 0 and stays down.
        Drag(new Vector3(-3, 3), new Vector3(0, 3), lift: false);
        EngineHost.Run(1f);
        // The finger at x 0 is (0 - -6) / 12 = 0.5 of the way along the track.
        Assert.Equal(0.5f, barrow.GetCurAnimationPosition(), 0.02f);   // the finger at the middle of the track
        Input.SetTouch(0, Screen(new Vector3(0, 3)), TouchPhase.Ended);
        EngineHost.Step();
        Assert.Equal(0.5f, barrow.GetCurAnimationPosition(), 0.02f);   // let go at rest: it stays

        Pieces.Throw(new Vector3(0, 3), new Vector3(0.6f, 0, 0), 5);          // flung right: it rolls on past the finger
        // let is the position at the moment of release. After coasting, the barrow must be more
        // than 0.05 further along.
        var let = barrow.GetCurAnimationPosition();
        Assert.Equal("Inertion", barrow.GetCurModelType());
        EngineHost.Run(2f);
        Assert.True(barrow.GetCurAnimationPosition() > let + 0.05f);
        // Once it stops, the model returns to "Idle".
        Assert.Equal("Idle", barrow.GetCurModelType());
        var rest = barrow.GetCurAnimationPosition();

        var saved = barrow.GetState();
        Reload(barrow, saved);
        // The reload puts the barrow back exactly at the saved rest position.
        Assert.Equal(rest, barrow.GetCurAnimationPosition());
        NoErrors();
    }

    [Fact]
    public void J26_MushroomFedFoodChangesTwoOfItsThreeLooksAndGrows_TheNewLookIsSaved()
    {
        PandoraMashroom mushroom = null;
        Transform[] sprouts = null, moustaches = null;
        SpriteRenderer cap = null;
        Pieces.Build(r =>
        {
            var go = Obj("Mushroom", Floors[0]);
            go.transform.position = new Vector3(4, 3, 0);
            go.AddComponent<StaticObject>();
            sprouts = Pieces.Children("Sprout", go.transform, 3);
            moustaches = Pieces.Children("Moustache", go.transform, 3);
            cap = Obj("Cap", go.transform).AddComponent<SpriteRenderer>();
            // Three sprouts, three moustaches and a cap tinted from white, red or blue make up the
            // mushroom's look. Its growth runs on the "Grow" animation.
            mushroom = Add<PandoraMashroom>(go, "m_Sprouts", sprouts, "m_Mustashes", moustaches, "m_ColorificationSprites", new[] { cap },
                "m_Colors", new[] { Color.white, Color.red, Color.blue },
                "m_Animation", Add<OptiMomentFactorAnimation>(Obj("Grow", go.transform), "m_Animation", Pieces.Anim(Obj("Stem", go.transform), "Grow")));
            // The mouth has a near body and a bite body and eats through MouthEater, with
            // PandoraMashroomEatResolve on the same object.
            var mouth = Obj("Mouth", go.transform);
            Body(mouth, "Near", PhysicsBodyType.DynamicInteraction, Vector2.one);
            Body(mouth, "Bite", PhysicsBodyType.StaticInteraction, Vector2.one);
            mouth.AddComponent<MouthEater>();
            mouth.AddComponent<PandoraMashroomEatResolve>();
        });
        var apple = Item("Apple", new Vector3(-3, 1.5f, 0));
        // The apple is tagged "Food", can be eaten by a Mouth, and has the colour green.
        apple.tag = "Food";
        Body(apple, "Near", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.5f);
        Body(apple, "Bite", PhysicsBodyType.StaticInteraction, Vector2.one * 0.5f);
        Add<FoodParameters>(apple, "m_TypeCanBeEaten", new List<FoodMouthType> { FoodMouthType.Mouth }, "m_Color", Color.green);
        EngineHost.Step();
        // Look records the shown sprout, the shown moustache and the cap colour, so looks can be
        // compared before and after.
        string Look() { return Pieces.Shown(sprouts) + "," + Pieces.Shown(moustaches) + "," + cap.color; }
        var before = Look();

        // The apple is dragged to the mouth at (4, 3) and let go there.
        Drag(new Vector3(-3, 1.5f), new Vector3(4, 3));
        EngineHost.Run(2f);
        Assert.True(apple == null, "eaten");
        // Two seconds after the meal the look has not changed yet.
        Assert.Equal(before, Look());                                   // it changes a while after the meal
        EngineHost.Run(3f);
        var after = Look();
        Assert.Equal(2, before.Split(',').Zip(after.Split(','), (a, b) => a != b).Count(x => x));
        var saved = (PandoraMashroomMicroSaveData)mushroom.GetState();
        // One meal brings the saved size to 1 and the growth animation to 0.5.
        Assert.Equal(1, saved.Size);
        Assert.Equal(0.5f, Get<OptiMomentFactorAnimation>(mushroom, "m_Animation").GetF(), 0.01f);

        // The state goes through JsonUtility, so only what the save data serialises can come back.
        var json = JsonUtility.ToJson(saved);
        // A blank state is applied first, so the reload has to restore everything from the JSON.
        mushroom.ApplyState(new PandoraMashroomMicroSaveData());
        Reload(mushroom, JsonUtility.FromJson<PandoraMashroomMicroSaveData>(json));
        Assert.Equal(after, Look());
        NoErrors();
    }

    [Fact]
    public void J26_LighthouseShinesTheLightShapeOfTheDiamondsSizeInItsColour_AndFadesItOutWhenTaken()
    {
        PandoraLigthhouseSH lamp = null;
        MeshRenderer[] beams = null;
        GameObject prefab = null;
        Pieces.Build(r =>
        {
            prefab = DiamondPrefab();
            Add<MultiDiamondMeshExporter>(Obj("DiamondColors", r.transform), "m_ColorsBlue", new Color32[] { Color.black, Color.blue });
            var go = Obj("Lighthouse", Floors[0]);
            go.AddComponent<StaticObject>();
            // The beams are in size order: Small, Normal and Big.
            beams = new[] { "Small", "Normal", "Big" }.Select(n =>
            {
                var m = Obj("Beam" + n, go.transform).AddComponent<MeshRenderer>();
                m.material = new Material(Shader.Find("Sprites/Default"));
                return m;
            }).ToArray();
            var light = Obj("Light", go.transform).AddComponent<SpriteRenderer>();
            // Each beam has a PandoraLighthouseEntity, and m_Types lists them in the same size
            // order.
            lamp = Add<PandoraLigthhouseSH>(go, "m_SnapTransforms", new List<Transform> { Obj("Slot", go.transform).transform }, "m_SnapTransformName", "",
                "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>(),
                "m_LightFlickering", light.gameObject.AddComponent<SpriteAlphaFlickering>(),
                "m_Types", beams.Select(b => b.gameObject.AddComponent<PandoraLighthouseEntity>()).ToArray());
        });
        // A Blue, Big diamond of shape 2 is snapped into the lighthouse.
        var big = NewDiamond(prefab, Vector3.zero, 2, Diamond.DiamondColors.Blue, Diamond.DiamondSize.Big).GetComponent<Snapper>();
        Assert.True(lamp.CanSnap(big));
        lamp.Snap(big);
        EngineHost.Run(1f);
        // Only the Big beam lights.
        Assert.Equal(new[] { false, false, true }, beams.Select(b => b.enabled));
        Assert.Equal(Color.blue, beams[2].material.color);             // full alpha, in the diamond's colour

        // The diamond is moved under Dynamic[0] while keeping its world position, before the
        // lighthouse releases it.
        big.GetParentObject().transform.SetParent(Dynamic[0], true);
        lamp.Release(big);
        EngineHost.Run(1f);
        // After release and one second, every beam has faded out.
        Assert.All(beams, b => Assert.False(b.enabled));
        var small = NewDiamond(prefab, Vector3.zero, 2, Diamond.DiamondColors.Blue, Diamond.DiamondSize.Small).GetComponent<Snapper>();
        lamp.Snap(small);
        EngineHost.Run(1f);
        // A Small diamond lights only the first beam.
        Assert.Equal(new[] { true, false, false }, beams.Select(b => b.enabled));
        NoErrors();
    }

    [Fact]
    public void J26_BigEyeButtonWakesTheEye_ItWatchesTheObjectBeingDragged_ClosedItGoesBackToSleep()
    {
        PandoraBigEyeController eye = null;
        Transform pupil = null, target = null, start = null, auto = null;
        Pieces.Build(r =>
        {
            var go = Obj("BigEye", Floors[0]);
            go.AddComponent<StaticObject>();
            Transform Mark(string n, Vector3 at) { var m = Obj(n, go.transform); m.transform.position = at; return m.transform; }
            // Target and Pupil start at (3, 6), the eye's centre, and Start is one unit lower at
            // (3, 5).
            target = Mark("Target", new Vector3(3, 6, 0));
            start = Mark("Start", new Vector3(3, 5, 0));
            pupil = Mark("Pupil", new Vector3(3, 6, 0));
            auto = Mark("Auto", new Vector3(3, 6, 0));
            // Awake, the eye roams within 0.5 of the Center at (3, 6). Its normal distance is
            // 0.05.
            Add<PandoraBigEyeAuto>(auto.gameObject, "m_Center", Mark("Center", new Vector3(3, 6, 0)), "m_Distance", 0.5f, "m_NormalDistance", 0.05f);
            var drag = Mark("Drag", new Vector3(3, 6, 0));
            drag.gameObject.AddComponent<VerletAtom>();
            // The target doubles as the animation transform, and the pupil turns as the rotation
            // transform.
            eye = Add<PandoraBigEyeController>(go, "m_TargetTransform", target, "m_AnimationTransform", target, "m_DragTransform", drag, "m_AutoTransform", auto,
                "m_StartTransform", start, "m_RotationTransform", pupil, "m_PrevPoint", Mark("Prev", new Vector3(3, 6, 0)));
            var b = Obj("Key", Floors[0]);
            b.transform.position = new Vector3(-6, 7, 0);
            Body(b, "Click", PhysicsBodyType.Click, Vector2.one);
            var manager = Add<EnigmaButtonsManager>(Obj("Enigma", Floors[0]));
            var button = Add<PandoraBigEyeButton>(b, "m_Animation", Pieces.TwoState("KeyPress", b.transform), "m_Glow", Obj("Glow", b.transform).AddComponent<MeshRenderer>(),
                "m_Particles", Obj("Sparks", b.transform).AddComponent<ParticleSystem>(), "m_Highlight", Obj("Light", b.transform).AddComponent<SpriteRenderer>(),
                "m_Parent", manager, "m_ActionWait", Add<EnigmaButtonActionWait>(b, "m_PhysicsTransforms", new Transform[0]), "m_Controller", new[] { eye });
            Set(manager, "m_Buttons", new EnigmaButton[] { button });
        });
        var box = Item("Box", new Vector3(-3, 1.5f, 0));
        EngineHost.Step();
        eye.SetStart();                                   // asleep, as a load leaves it with the button off
        EngineHost.Run(1f);
        // Asleep, the target rests at Start.
        Assert.Equal(start.position, target.position);

        // The button tap wakes the eye, and 1.5 s lets it open.
        Tap(new Vector3(-6, 7));
        EngineHost.Run(1.5f);
        // The box is held at (-6, 3) with the finger down while the eye watches it.
        Drag(new Vector3(-3, 1.5f), new Vector3(-6, 3), lift: false);
        EngineHost.Run(1f);
        // The bound of 0.6 is the roaming distance of 0.5 plus a margin.
        Assert.True(Vector2.Distance(target.position, new Vector2(3, 6)) < 0.6f, "awake, the eye moves about its centre");
        // toBox is the angle of the vector from the pupil to the box, which the pupil's z rotation
        // should match.
        float toBox = Geometry.Angle((Vector2)(box.transform.position - pupil.position));
        // DeltaAngle compares the two angles modulo 360 within 5 degrees, so values such as 359
        // and -1 count as equal.
        Assert.Equal(0f, Mathf.DeltaAngle(pupil.localEulerAngles.z, toBox), 5f);
        Input.SetTouch(0, Screen(new Vector3(-6, 3)), TouchPhase.Ended);
        EngineHost.Step();

        Tap(new Vector3(-6, 7));
        EngineHost.Run(2f);
        // A second tap puts the eye back to sleep, with the target at Start.
        Assert.Equal(start.position, target.position);
        NoErrors();
    }

    [Theory]
    [InlineData(2f)]
    [InlineData(-2f)]
    public void J26_Clouds_LeaveOnlyWhenPastTheFarMarker_AndComeBackFromBeyondTheNearOne(float speed)
    {
        // Markers at x -10 and 10; a cloud 4 wide starts inside the view, 2 from the edge it drifts to.
        float start = speed > 0 ? -8 : 8;
        Transform cloud = null;
        Build(root =>
        {
            var sky = Obj("Sky", root.transform);
            // The markers stand at x -10 and x 10, at the cloud's height of y 8.
            var l = Obj("L", sky.transform); l.transform.position = new Vector3(-10, 8, 0);
            var r = Obj("R", sky.transform); r.transform.position = new Vector3(10, 8, 0);
            var c = Obj("Cloud", sky.transform);
            c.transform.position = new Vector3(start, 8, 0);
            var sr = c.AddComponent<SpriteRenderer>();
            // A 128 by 64 texture at 32 pixels per unit is 4 by 2 units, which gives the cloud its
            // width of 4.
            sr.sprite = Sprite.Create(new Texture2D(128, 64), new Rect(0, 0, 128, 64), new Vector2(0.5f, 0.5f), 32);
            // The mover drifts its one renderer at the given speed between the L and R markers.
            Add<CloudsMover>(sky, "m_Speed", speed, "m_Renderers", new List<Renderer> { sr }, "m_L", l.transform, "m_R", r.transform);
            cloud = c.transform;
        });
        float last = start;
        // The loop steps up to 300 frames, stopping at the first frame that moves the cloud by 1
        // or more, which is the wrap. last keeps the position just before it.
        for (int i = 0; i < 300 && Mathf.Abs(cloud.position.x - last) < 1; i++) { last = cloud.position.x; EngineHost.Step(); }
        // It wrapped once wholly out of view (centre 2 past the far marker) and re-enters wholly outside the other side.
        Assert.InRange(Mathf.Abs(last), 11.9f, 12.1f);
        Assert.Equal(Mathf.Sign(speed) * 12f, cloud.position.x, 3);
        NoErrors();
    }

    [Fact]
    public void J26_ShopShelf_ItemsAreOffWhileItScrolls_AndBackOnceItStops()
    {
        PhysicsBody item = null;
        Vector3 at = new Vector3(5, 3, 0);
        Build(root =>
        {
            var shelf = Obj("Shelf", root.transform);
            var slots = Obj("Slots", shelf.transform);
            // The item body sits in Slot0 under "Slots", the root the shelf button turns off and
            // on.
            item = Body(Obj("Slot0", slots.transform), "Item", PhysicsBodyType.Click, Vector2.one);
            var scroll = Obj("Scroll", shelf.transform);
            var clip = scroll.AddComponent<Animation>();
            // The scroll clip lasts 1 s and is set as the default, driven through
            // OptiMomentFactorAnimation.
            clip.AddClip(new AnimationClip("Scroll", 1f), "Scroll");
            clip.clip = clip.GetClip("Scroll");
            var button = Obj("Button", shelf.transform);
            button.transform.position = at;
            Body(button, "Click", PhysicsBodyType.Click, Vector2.one);
            // The button scrolls at speed 50 in direction 1, over 4 shelves.
            Add<LoopingShelfButton>(button, "m_SnapperHoldersRoot", slots.transform, "m_Animation", Add<OptiMomentFactorAnimation>(scroll, "m_Animation", clip),
                "m_Speed", 50f, "m_Direction", 1f, "m_ShelfCount", 4);
        });
        // The touch begins on the button, followed by ten stationary frames while the finger stays
        // down.
        Input.SetTouch(0, Screen(at), TouchPhase.Began); EngineHost.Step();
        for (int i = 0; i < 10; i++) { Input.SetTouch(0, Screen(at), TouchPhase.Stationary); EngineHost.Step(); }
        Assert.False(item.IsEnabled());                         // the shelf turns under the finger
        // The touch ends, and one second lets the shelf settle on the next stop.
        Input.SetTouch(0, Screen(at), TouchPhase.Ended); EngineHost.Step();
        EngineHost.Run(1f);
        Assert.True(item.IsEnabled());                          // stopped on the next shelf
        NoErrors();
    }
}
