// Tests of jobs J09 (snap into holders and release) and J10 (spawn objects from creators), in the scene of TestWorld.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its scene with World(), creates objects inactive, configures their inspector
/// fields through TestWorld, then activates them and drives input and time through TestWorld and
/// EngineHost.
/// </summary>
public class SnapTests
{
    /// <summary>A draggable item that snaps: TestWorld.Item plus its Snapper and a Snapper body.</summary>
    static GameObject Snappable(string name, Vector3 at, float width = 1f)
    {
        // The item is deactivated while the snap parts are added and reactivated at the end, so
        // its components wake with all fields set. The Snapper gets a fresh DataSnapper, and
        // ObjectBottom and the body share the given width.
        var go = TestWorld.Item(name, at);
        go.SetActive(false);
        TestWorld.Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        TestWorld.Add<ObjectBottom>(go, "m_Width", width);
        TestWorld.Body(go, "SnapBody", PhysicsBodyType.Snapper, new Vector2(width, 1));
        go.SetActive(true);
        return go;
    }

    /// <summary>A static object holding a holder of type T with `slots` spots 1 apart (left to right from `at`), and a
    /// SnapperHolder body around them. Its data takes items named Box; `fields` sets more of its inspector fields.</summary>
    static T Holder<T>(string name, Vector3 at, int slots, params object[] fields) where T : SnapperHolder
    {
        // Forwards with no extra setup callback.
        return Holder<T>(name, at, slots, null, fields);
    }

    /// <summary>
    /// Spots are named Slot0 up to one less than slots, at local x 0, 1, 2 and so on. The body is
    /// slots+1 wide, 1.5 high and offset by (slots-1)/2 to centre it on them. For 3 slots the spots
    /// sit at x 0, 1, 2 and the body is 4 wide, centred at x 1.
    /// </summary>
    static T Holder<T>(string name, Vector3 at, int slots, System.Action<GameObject> extra, params object[] fields) where T : SnapperHolder
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(TestWorld.Root.transform, false);
        go.transform.position = at;
        go.AddComponent<StaticObject>();
        var spots = new List<Transform>();
        for (int i = 0; i < slots; i++)
        {
            var s = TestWorld.Obj("Slot" + i, go.transform);
            s.transform.localPosition = new Vector3(i, 0, 0);
            spots.Add(s.transform);
        }
        var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
        // Every holder accepts items named Box and uses the MagicDust effect that World registers.
        data.m_SnapNames.Add("Box");
        data.m_Effect = ParticleType.MagicDust;
        // The spot list is passed in directly, with an empty m_SnapTransformName and no concurrent
        // holders; callers change these through fields.
        var h = TestWorld.Add<T>(go, "m_SnapTransforms", spots, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0],
            "m_ParameterObject", data);
        // fields is read as name/value pairs; a trailing entry without a value is skipped by the i
        // + 1 bound.
        for (int i = 0; i + 1 < fields.Length; i += 2) TestWorld.Set(h, (string)fields[i], fields[i + 1]);
        TestWorld.Body(go, "HolderBody", PhysicsBodyType.SnapperHolder, new Vector2(slots + 1, 1.5f), new Vector2((slots - 1) * 0.5f, 0));
        // extra runs before activation, so whatever it sets is in place when the holder wakes.
        extra?.Invoke(go);
        go.SetActive(true);
        return h;
    }

    static void World()
    {
        // Builds the scene and registers the snap sound and MagicDust effect the holders play.
        TestWorld.Build();
        TestWorld.Sound(CastleSounds.Snap);
        TestWorld.Effect(ParticleType.MagicDust);
    }

    [Fact]
    public void J09_DroppedOnAHolder_SnapsIntoTheNearestFreeSpot_WithEffects_AndReleasesWhenPicked()
    {
        World();
        // The shelf at (5,5) has spots at x 5, 6 and 7.
        var shelf = Holder<SnapperHolder>("Shelf", new Vector3(5, 5, 0), 3);
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6.2f, 4.4f));              // the box rides 0.6 above the finger
        Assert.Equal("Snap", TestWorld.Model(box));
        EngineHost.Run(0.6f);
        Assert.Equal("IdleAfterSnap", TestWorld.Model(box));
        // Released with its body at (6.2, 5.0), the box is nearest the middle spot at x 6, so it
        // ends parented to spot 1 exactly at (6,5,0), with the shelf's sound and a MagicDust
        // clone.
        Assert.Same(shelf.GetSnapTransforms()[1], box.transform.parent);
        Assert.Equal(new Vector3(6, 5, 0), box.transform.position);
        Assert.Same(shelf, box.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(TestWorld.Plays(shelf.transform, CastleSounds.Snap));
        Assert.NotNull(GameObject.Find("MagicDust(Clone)"));

        // Picking the box clears its holder at once; 1.5 s after the drop it rests on the ground
        // and all three spots are empty.
        TestWorld.Drag(new Vector3(6, 5), new Vector3(-3, 5));
        Assert.Null(box.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(1.5f);
        Assert.Equal("IdleGround", TestWorld.Model(box));
        Assert.Equal(new Snapper[3], shelf.GetSnappedSnappers());
        TestWorld.NoErrors();
    }

    [Fact]
    public void J09_Snapper_TakesTheFrontmostHolderThatAccepts()
    {
        World();
        // Every holder takes a box at (6,5) except Hidden at x 7, and the z values set their
        // order. Full is occupied, Concurrent lists Full as its concurrent holder, Other accepts
        // no names and Hidden is blocked. The box is expected in Chosen at z -0.2, not Back at z
        // 0, so the test treats lower z as further in front.
        var back = Holder<SnapperHolder>("Back", new Vector3(6, 5, 0), 1);
        var chosen = Holder<SnapperHolder>("Chosen", new Vector3(6, 5, -0.2f), 1);
        var full = Holder<SnapperHolder>("Full", new Vector3(6, 5, -1), 1);
        // A Snapper child on Full's only spot leaves it no free spot.
        TestWorld.Obj("Occupant", full.GetSnapTransforms()[0]).AddComponent<Snapper>();
        var other = Holder<SnapperHolder>("Other", new Vector3(6, 5, -0.5f), 1);
        // With its name list cleared, Other no longer takes a Box.
        other.Parameters().m_SnapNames.Clear();
        Holder<SnapperHolder>("Concurrent", new Vector3(6, 5, -0.9f), 1, "m_ConcurentSnapperHolders", new SnapperHolder[] { full });
        Holder<SnapperHolder>("Hidden", new Vector3(7, 5, -0.8f), 1);                 // behind a block
        TestWorld.PolyBody("Block", new Vector3(7, 5, -2), PhysicsBodyType.InteractionBlockInvertDirection,
            new[] { new Vector2(-0.3f, -0.3f), new Vector2(0.3f, -0.3f), new Vector2(0.3f, 0.3f), new Vector2(-0.3f, 0.3f) });
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6, 4.4f));
        EngineHost.Run(0.6f);
        Assert.Equal("Chosen/Slot0", box.transform.parent.parent.name + "/" + box.transform.parent.name);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J09_HolderFilters_ByNameOrTag_Width_AndKind()
    {
        World();
        var named = Holder<SnapperHolder>("Named", new Vector3(0, 8, 0), 1);
        named.Parameters().m_SnapTags.Add("Toy");
        var any = Holder<SnapperHolderAnySnapper>("Any", new Vector3(4, 8, 0), 1, "m_AcceptableWidth", 1.5f);
        var toyBox = Holder<XMassToyBoxSnapperHolder>("ToyBox", new Vector3(8, 8, 0), 3, "m_ObjectWidth", 1f);
        // The extra callback gives this holder a Stack child before it wakes.
        var narrow = Holder<WidthUnlimitedSnapperHolder>("Narrow", new Vector3(12, 8, 0), 1,
            go => TestWorld.Set(go.GetComponent<SnapperHolder>(), "m_StackTranform", TestWorld.Obj("Stack", go.transform).transform),
            "m_VisibleCount", 2, "m_Width", 1f, "m_AcceptableWidth", 1.5f);
        Snapper small = Snappable("Box", new Vector3(-10, 3, 0), 0.5f).GetComponent<Snapper>();
        Snapper wide = Snappable("Box", new Vector3(-7, 3, 0), 2f).GetComponent<Snapper>();
        Snapper ball = Snappable("Ball", new Vector3(-4, 3, 0), 0.5f).GetComponent<Snapper>();
        Snapper toy = Snappable("Ball", new Vector3(-1, 3, 0), 0.5f).GetComponent<Snapper>();
        toy.gameObject.tag = "Toy";
        Snapper coat = Snappable("Coat", new Vector3(2, 3, 0), 0.5f).GetComponent<Snapper>();
        coat.gameObject.tag = "Clothes";
        EngineHost.Step();

        // The columns are a Box 0.5 wide, a Box 2 wide, a Ball, a Ball tagged Toy and a Coat
        // tagged Clothes. Named takes its Box name or the Toy tag it is given. Any ignores names
        // but refuses the 2-wide box above its 1.5 limit, and ToyBox also takes the coat. Narrow
        // takes only the small Box.
        Assert.Equal(new[] { true, true, false, true, false }, Accepts(named, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, true, true, false }, Accepts(any, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, true, true, true }, Accepts(toyBox, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, false, false, false }, Accepts(narrow, small, wide, ball, toy, coat));
        TestWorld.NoErrors();
    }

    /// <summary>
    /// Runs CanSnap on each item in order, giving one bool per item to compare with an expected
    /// row.
    /// </summary>
    static bool[] Accepts(SnapperHolder h, params Snapper[] items) { return System.Array.ConvertAll(items, h.CanSnap); }

    [Fact]
    public void J09_UnlimitedHolder_StacksWhatItCannotShow_AndRefillsWhenOneIsTaken()
    {
        World();
        Transform stack = null;
        // One real spot with m_VisibleCount 3; the callback keeps the Stack transform for the
        // asserts.
        var holder = Holder<UnlimitedSnapperHolder>("Unlimited", new Vector3(5, 5, 0), 1,
            go => TestWorld.Set(go.GetComponent<SnapperHolder>(), "m_StackTranform", stack = TestWorld.Obj("Stack", go.transform).transform),
            "m_VisibleCount", 3, "m_Step", 0.01f);
        var boxes = new List<Snapper>();
        for (int i = 0; i < 4; i++) boxes.Add(Snappable("Box", new Vector3(-8 + 2 * i, 3, 0)).GetComponent<Snapper>());
        EngineHost.Step();
        // Four boxes snapped one by one. Afterwards the visible array holds the two newest and an
        // empty third entry, while the two oldest sit under the stack with their Click body
        // disabled.
        foreach (var b in boxes)
        {
            Assert.True(holder.CanSnap(b));
            holder.Snap(b);
            EngineHost.Run(0.6f);
        }
        Assert.Equal(new[] { boxes[2], boxes[3], null }, holder.GetSnappedSnappers());
        Assert.Same(stack, boxes[0].transform.parent);
        Assert.Same(stack, boxes[1].transform.parent);
        Assert.False(boxes[1].transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());

        // The taken one is boxes[3], which later rests on the ground. boxes[1] then leaves the
        // stack into view at scale one with its Click body enabled again, while boxes[0] stays
        // stacked.
        TestWorld.Drag(new Vector3(5, 5), new Vector3(-5, 5));                    // takes the front one
        EngineHost.Run(1f);
        Assert.Equal(new[] { boxes[1], boxes[2], null }, holder.GetSnappedSnappers());
        Assert.Equal(Vector3.one, boxes[1].transform.localScale);
        Assert.True(boxes[1].transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());
        Assert.Same(stack, boxes[0].transform.parent);
        Assert.Equal("IdleGround", TestWorld.Model(boxes[3].gameObject));
        TestWorld.NoErrors();
    }

    [Fact]
    public void J09_HolderWithoutASnapSound_MakesNoAudio_AndAReloadedHolderTakesItsItemsBackSilently()
    {
        World();
        var quiet = Holder<SnapperHolder>("Quiet", new Vector3(5, 5, 0), 1);
        // With the holder's snap sound cleared, the direct PlayEffects call below must leave no
        // AudioSource under it.
        quiet.Parameters().m_SnapSound = new SoundType { m_SoundEnum = "" };
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        var pond = Holder<WaterSnapperHolder>("Pond", new Vector3(-6, 5, 0), 2, "m_Distance", 0.2f, "m_Speed", 3f);
        var duck = Snappable("Duck", new Vector3(-8, 3, 0));
        duck.transform.SetParent(pond.GetSnapTransforms()[1], false);                // where a saved world puts it back
        duck.transform.localPosition = Vector3.zero;
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(5, 4.4f));
        EngineHost.Run(0.6f);
        Assert.Same(quiet, box.GetComponent<Snapper>().GetSnapperHolder());
        quiet.PlayEffects(box.GetComponent<Snapper>());                            // what the snap's finish calls
        Assert.Empty(quiet.GetComponentsInChildren<AudioSource>());

        // PostLoad must register the duck already sitting on spot 1 as held by the pond without
        // playing the snap sound, and that spot's local position must change over the next 0.3 s.
        pond.PostLoad();
        Assert.Same(pond, duck.GetComponent<Snapper>().GetSnapperHolder());
        Assert.False(TestWorld.Plays(pond.transform, CastleSounds.Snap));
        var spot = pond.GetSnapTransforms()[1].localPosition;
        EngineHost.Run(0.3f);
        Assert.NotEqual(spot, pond.GetSnapTransforms()[1].localPosition);          // the pond bobs what it holds
        TestWorld.NoErrors();
    }

    [Fact]
    public void J09_FastSnap_FitsClothesWithoutTheHorsesCheer_ADropCheers()
    {
        World();
        var horse = TestWorld.Item("Pony", new Vector3(4, 3, 0));
        horse.SetActive(false);
        horse.AddComponent<Horse>();
        // Scaler/Model/Body/Neck is built under the horse with a Head inside Neck, and the fast
        // snap must move the saddle's own Head piece under it.
        var neck = TestWorld.Obj("Neck", TestWorld.Obj("Body", TestWorld.Obj("Model", TestWorld.Obj("Scaler", horse.transform).transform).transform).transform).transform;
        TestWorld.Obj("Head", neck);
        var face = TestWorld.Obj("Face", horse.transform).AddComponent<Animation>();
        face.AddClip(new AnimationClip("Wow", 1f), "Wow");
        // CharacterEmotions gets the Face animation with a Wow clip, whose playing state tells
        // whether the horse cheered.
        TestWorld.Add<CharacterEmotions>(horse, "m_Animation", face);
        var slot = TestWorld.Obj("Slot", horse.transform);
        slot.transform.localPosition = new Vector3(0, 0, -0.5f);                   // worn clothes lie in front of the horse
        TestWorld.Add<HorseClothesSH>(horse, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>(), "m_SnapTransforms", new List<Transform> { slot.transform },
            "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0]);
        horse.GetComponent<HorseClothesSH>().Parameters().m_SnapNames.Add("Saddle");
        TestWorld.Body(horse, "Holder", PhysicsBodyType.SnapperHolder, new Vector2(2, 2));
        horse.SetActive(true);
        var saddle = TestWorld.Item("Saddle", new Vector3(-4, 3, 0));
        saddle.SetActive(false);
        foreach (var n in new[] { "Head", "Neck", "Body" }) TestWorld.Obj(n, saddle.transform);
        var data = ScriptableObject.CreateInstance<DataHorseClothes>();
        // One clothes entry for a horse named Pony, the horse's own name, with all three
        // transforms built from TransformStruct(false, false).
        data.m_ClothesData = new List<HorseClothesParameters> { new HorseClothesParameters { m_HorseName = "Pony",
            m_HeadTransform = new TransformStruct(false, false), m_NeckTransform = new TransformStruct(false, false), m_BodyTransform = new TransformStruct(false, false) } };
        TestWorld.Add<HorseClothes>(saddle, "m_UnpackedColliedersTransform", TestWorld.Obj("Unpacked", saddle.transform).transform, "m_ParameterObject", data);
        TestWorld.Body(saddle, "SnapBody", PhysicsBodyType.Snapper, Vector2.one);
        saddle.SetActive(true);
        EngineHost.Step();

        var piece = saddle.transform.Find("Head");
        // FastSnap fits the saddle within a frame and must not start Wow.
        horse.GetComponent<HorseClothesSH>().FastSnap(saddle.GetComponent<Snapper>());
        EngineHost.Step();
        Assert.Same(neck.Find("Head"), piece.parent);
        Assert.False(face.IsPlaying("Wow"));

        // Picking at the horse's position takes the worn saddle off and drops it at x -4. Dragging
        // it back from wherever it lies then snaps it onto the horse, this time with Wow playing.
        TestWorld.Drag(new Vector3(4, 3), new Vector3(-4, 3));
        EngineHost.Run(1.5f);
        TestWorld.Drag(saddle.transform.position, new Vector3(4, 2.4f));
        EngineHost.Run(0.5f);
        Assert.Same(horse.GetComponent<HorseClothesSH>(), saddle.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(face.IsPlaying("Wow"));
        TestWorld.NoErrors();
    }

    /// <summary>A creator of type T at `at` making copies of the prefabs, with a Click body when it is tapped.</summary>
    static T Creator<T>(string name, Vector3 at, params GameObject[] prefabs) where T : ObjectInstanceCreator
    {
        var c = Spawner<T>(name, at, prefabs);
        // A unit Click body makes the creator respond to taps.
        TestWorld.Body(c.gameObject, "Click", PhysicsBodyType.Click, Vector2.one);
        return c;
    }

    /// <summary>The same without a body: a creator that only code asks for items, inactive until the test wakes it.</summary>
    static T Spawner<T>(string name, Vector3 at, params GameObject[] prefabs) where T : ObjectInstanceCreator
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(TestWorld.Root.transform, false);
        go.transform.position = at;
        // Only the prefab list and initial scale 1 are set, and the object is left inactive, so
        // callers finish its setup and activate it.
        return TestWorld.Add<T>(go, "m_PossibleObjectsToCreate", new List<GameObject>(prefabs), "m_InitialScale", 1f);
    }

    /// <summary>
    /// Returns the first DynamicObject whose name starts with prefix plus "%", limited to
    /// descendants of under when one is given. It returns null when nothing matches, which tests
    /// use to wait for a spawn or to rule one out.
    /// </summary>
    static GameObject Created(string prefix, Transform under = null)
    {
        foreach (var d in Object.FindObjectsOfType<DynamicObject>())
            if (d.name.StartsWith(prefix + "%") && (under == null || d.transform.IsChildOf(under))) return d.gameObject;
        return null;
    }

    [Fact]
    public void J10_TapOnACreator_PutsAFreshItemInTheFinger_TheNextPrefabEachTime()
    {
        World();
        var creator = Creator<ObjectInstanceCreator>("Basket", new Vector3(-4, 4, 0), TestWorld.ItemPrefab("Apple"), TestWorld.ItemPrefab("Pear"));
        creator.gameObject.SetActive(true);
        EngineHost.Step();

        // lift: false keeps the finger down, so the new Apple is still held (InputDown) near x 2
        // at scale one until the touch is ended explicitly.
        TestWorld.Drag(new Vector3(-4, 4), new Vector3(2, 5), lift: false);
        var apple = Created("Apple");
        Assert.Equal("InputDown", TestWorld.Model(apple));
        Assert.Equal(2f, apple.transform.position.x, 0.3f);
        Assert.Equal(Vector3.one, apple.transform.localScale);
        Input.SetTouch(0, TestWorld.Screen(new Vector3(2, 5)), TouchPhase.Ended);
        EngineHost.Run(1.5f);
        Assert.Equal("IdleGround", TestWorld.Model(apple));
        // Released, it falls and comes to rest at y 1.
        Assert.Equal(1f, apple.transform.position.y, 0.01f);

        // The second tap gives Pear, the next prefab, and with two prefabs the saved index wraps
        // back to 0.
        TestWorld.Drag(new Vector3(-4, 4), new Vector3(6, 5));
        Assert.NotNull(Created("Pear"));
        Assert.Equal(0, ((ObjectInstanceCreatorMicroSaveData)creator.GetState()).Index);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J10_ExchangeCreator_RefillsItsEmptySlot_TheItemWakesWhenItHasAppeared()
    {
        World();
        var frog = TestWorld.ItemPrefab("Frog");
        var toad = TestWorld.ItemPrefab("Toad");
        // Each prefab gets an ICTrans half a unit below its root; putting that point on the slot
        // at (-4,4) puts the root at y 4.5.
        foreach (var p in new[] { frog, toad }) TestWorld.Obj("ICTrans", p.transform).transform.localPosition = new Vector3(0, -0.5f, 0);
        var exchange = Creator<ExchangeObjectInstanceCreator>("Exchange", new Vector3(-4, 4, 0), frog, toad);
        var go = exchange.gameObject;
        var slot = TestWorld.Obj("Slot", go.transform).transform;
        var anim = TestWorld.Obj("Appear", go.transform).AddComponent<Animation>();
        anim.AddClip(new AnimationClip("Appear", 0.5f), "Appear");
        anim.clip = anim.GetClip("Appear");
        var appear = TestWorld.Add<OptiTwoStateAnimationController>(anim.gameObject, "m_Animation", anim);
        TestWorld.Set(exchange, "m_ExchangeTransform", slot);
        TestWorld.Set(exchange, "m_Animation", appear);
        TestWorld.Set(exchange, "m_Friends", new ExchangeObjectInstanceCreator[0]);
        go.SetActive(true);
        EngineHost.Step();

        GameObject first = null;
        for (int i = 0; i < 130 && first == null; i++) { EngineHost.Step(); first = Created("Frog", slot); }  // within 100 fixed steps
        Assert.NotNull(first);
        Assert.Equal(new Vector3(-4, 4.5f, 0), first.transform.position);         // its ICTrans on the slot
        Assert.True(exchange.IsReady());
        var body = first.transform.Find("Click").GetComponent<PhysicsBody>();
        EngineHost.Step();
        Assert.False(body.IsEnabled());                                            // still appearing
        EngineHost.Run(1f);
        Assert.True(body.IsEnabled());

        // DropItem must release the frog from the slot within 1.5 s; 1.6 s later the next prefab,
        // Toad, has appeared there.
        exchange.DropItem();
        EngineHost.Run(1.5f);
        Assert.False(first.transform.IsChildOf(slot));
        EngineHost.Run(1.6f);
        var second = Created("Toad", slot);
        Assert.NotNull(second);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J10_DonutCreator_RefillsOnlyWhenEveryCreatorIsEmpty()
    {
        World();
        var donut = TestWorld.ItemPrefab("Donut");
        // Two plates that only code fills, each offering Donut; the DonotCreator is given both.
        var plates = new[] { Spawner<ObjectInstanceCreatorNoClick>("PlateA", new Vector3(-4, 4, 0), donut),
            Spawner<ObjectInstanceCreatorNoClick>("PlateB", new Vector3(4, 4, 0), donut) };
        var magic = new GameObject("Magic");
        magic.SetActive(false);
        TestWorld.Add<DonotCreator>(magic, "m_Creators", plates, "m_Particles", TestWorld.Obj("Sparkles", magic.transform).transform,
            "m_MagicSound", new SoundType("Magic"));
        foreach (var p in plates) p.gameObject.SetActive(true);
        magic.SetActive(true);
        EngineHost.Run(2.7f);                                                      // 100 fixed steps and the half second
        Assert.NotNull(Created("Donut", plates[1].transform));

        TestWorld.Drag(new Vector3(-4, 4), new Vector3(-8, 4));                    // one donut taken
        EngineHost.Run(3f);
        Assert.Null(Created("Donut", plates[0].transform));                        // the other plate still holds one

        // Once the second donut is taken too, both plates are empty, and within 2.7 s each holds a
        // new one.
        TestWorld.Drag(new Vector3(4, 4), new Vector3(8, 4));
        EngineHost.Run(2.7f);
        Assert.NotNull(Created("Donut", plates[0].transform));
        Assert.NotNull(Created("Donut", plates[1].transform));
        TestWorld.NoErrors();
    }

    [Fact]
    public void J10_Vulcano_EruptsOnATap_ItsCreateKeyframeThrowsASweetToTheFallPlace()
    {
        World();
        var go = new GameObject("Vulcano");
        go.SetActive(false);
        go.transform.SetParent(TestWorld.Root.transform, false);
        go.transform.position = new Vector3(-6, 3, 0);
        var crater = Spawner<ObjectInstanceCreatorNoClick>("Crater", new Vector3(-6, 4, 0), TestWorld.ItemPrefab("Sweet", typeof(SweetsBehaviourModel)));
        crater.transform.SetParent(go.transform, true);
        crater.gameObject.SetActive(true);
        var place = TestWorld.Obj("FallPlace", go.transform);
        place.transform.position = new Vector3(8, 3, 0);
        var cone = TestWorld.Obj("Cone", go.transform);
        var clip = new AnimationClip("Erupt", 1f);
        // An event halfway through the 1 s Erupt clip calls KeyFrame with "Create", and
        // AnimationKeyFramePass on the cone gets the vulcano root as m_Root.
        clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "KeyFrame", stringParameter = "Create" });
        var anim = cone.AddComponent<Animation>();
        anim.playAutomatically = false;
        anim.AddClip(clip, "Erupt");
        anim.clip = clip;
        TestWorld.Add<AnimationKeyFramePass>(cone, "m_Root", go.transform);
        var smoke = TestWorld.Obj("Smoke", go.transform).AddComponent<ParticleSystem>();
        smoke.playOnAwake = false;
        TestWorld.Add<Vulcano>(go, "m_Creator", crater, "m_FallPlace", TestWorld.Add<PhysicsSingleCircle>(place, "m_Radius", 0.5f),
            "m_Particles", new[] { smoke }, "m_Animation", anim);
        TestWorld.Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2));
        go.SetActive(true);
        EngineHost.Step();

        // A double tap on the vulcano; 0.6 s later, past the 0.5 s event, one Sweet exists in its
        // Drop state.
        TestWorld.Drag(new Vector3(-6, 3), new Vector3(-6, 3), 2);
        EngineHost.Run(0.6f);
        var sweet = Created("Sweet");
        Assert.Equal("Drop", TestWorld.Model(sweet));
        TestWorld.Drag(new Vector3(-6, 3), new Vector3(-6, 3), 2);                  // still erupting: no second sweet
        EngineHost.Run(4f);
        Assert.Single(Object.FindObjectsOfType<DynamicObject>());
        Assert.Equal("IdleGround", TestWorld.Model(sweet));
        // It lands within the 0.5 radius of the fall place at x 8 and rests on the ground at y 1.
        Assert.Equal(8f, sweet.transform.position.x, 0.51f);
        Assert.Equal(1f, sweet.transform.position.y, 0.01f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J10_WarmInstantiator_CarriesOneNewJellyAlongItsCurve_ThenLetsItFall()
    {
        World();
        var jelly = TestWorld.ItemPrefab("Jelly", typeof(JellyBehaviourModel));
        TestWorld.Obj("CenterTrans", jelly.transform);
        var go = Creator<WarmObjectInstantiator>("Worm", new Vector3(-6, 3, 0), jelly).gameObject;
        var curve = TestWorld.Obj("Curve", go.transform).AddComponent<BezierCurve>();
        // Four control points running from (0,0) to (5,3).
        curve.points = new[] { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 3, 0), new Vector3(5, 3, 0) };
        var w = go.GetComponent<WarmObjectInstantiator>();
        TestWorld.Set(w, "m_Line", TestWorld.Obj("Line", go.transform).AddComponent<LineRendererSetWidth>());
        TestWorld.Set(w, "m_HiddenObjectTransform", TestWorld.Obj("Inside", go.transform).transform);
        TestWorld.Set(w, "m_Curve", curve);
        TestWorld.Set(w, "m_Particles", TestWorld.Obj("Drops", go.transform));
        go.SetActive(true);
        EngineHost.Step();

        // The first tap starts one jelly; a second tap half a second later must not add another.
        TestWorld.Drag(new Vector3(-6, 3), new Vector3(-6, 3), 2);
        EngineHost.Run(0.5f);
        TestWorld.Drag(new Vector3(-6, 3), new Vector3(-6, 3), 2);                  // one in flight at a time
        Assert.Single(Object.FindObjectsOfType<DynamicObject>());
        var made = Created("Jelly");
        Assert.True(made.transform.IsChildOf(go.transform));
        // Mid-flight the jelly is still a child of the worm, between its start at x -6 and x -1,
        // five units on, where the curve's last point lies.
        Assert.True(made.transform.position.x > -6f && made.transform.position.x < -1f);
        EngineHost.Run(0.8f);
        Assert.False(made.transform.IsChildOf(go.transform));                      // released at the curve's end
        EngineHost.Run(3f);
        Assert.Equal("IdleGround", TestWorld.Model(made));
        Assert.Equal(1f, made.transform.position.y, 0.01f);
        Assert.True(made.transform.position.x > -1f);                              // pushed on along the curve
        TestWorld.NoErrors();
    }

    [Fact]
    public void J10_JumpingFish_CanBeCaughtHighInItsJump()
    {
        World();
        TestWorld.Sound("Splash");
        var pond = new GameObject("Pond");
        pond.SetActive(false);
        pond.transform.SetParent(TestWorld.Root.transform, false);
        pond.transform.position = new Vector3(0, 2, 0);
        pond.AddComponent<Animator>();
        foreach (var n in new[] { "JumpStartParticle", "JumpEndParticle" }) TestWorld.Obj(n, pond.transform).AddComponent<ParticleSystem>();
        var fish = TestWorld.Obj("Fish", pond.transform);
        var box = fish.AddComponent<BoxCollider2D>();
        box.size = Vector2.one;
        // The fish's Click body is a PhysicsPolygon over a unit BoxCollider2D on the fish itself.
        var body = TestWorld.Add<PhysicsPolygon>(fish, "m_BodyType", PhysicsBodyType.Click, "m_Root", fish, "m_Collider", box);
        var jumping = TestWorld.Add<FishJumping>(pond, "m_JumpingSounds", new[] { new SoundType("Splash") }, "m_PhysicsBody", body,
            "m_FishTransforms", new[] { fish.transform });
        TestWorld.Add<FishJumpingIC>(fish, "m_PossibleObjectsToCreate", new List<GameObject> { TestWorld.ItemPrefab("Trout") }, "m_InitialScale", 1f,
            "m_FishJumping", jumping);
        pond.SetActive(true);
        EngineHost.Step();

        jumping.StartParticle();                                // the jump's animation events
        // Raises the fish 0.2 per frame for 30 frames, to local y 6, which is world y 8 with the
        // pond at y 2. A touch that then begins at (0,8), the top of the jump, must create a
        // Trout.
        for (int i = 1; i <= 30; i++) { fish.transform.localPosition = new Vector3(0, 0.2f * i, 0); EngineHost.Step(); }
        Input.SetTouch(0, TestWorld.Screen(new Vector3(0, 8)), TouchPhase.Began);
        EngineHost.Step();
        Assert.NotNull(Created("Trout"));
        TestWorld.NoErrors();
    }
}
