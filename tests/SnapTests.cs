// Tests of jobs J09 (snap into holders and release) and J10 (spawn objects from creators), in the scene of TestWorld.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SnapTests
{
    /// <summary>A draggable item that snaps: TestWorld.Item plus its Snapper and a Snapper body.</summary>
    static GameObject Snappable(string name, Vector3 at, float width = 1f)
    {
        var go = TestWorld.Item(name, at);
        go.SetActive(false);
        TestWorld.Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        TestWorld.Add<ObjectBottom>(go, "m_Width", width);
        TestWorld.Body(go, "SnapBody", PhysicsBodyType.Snapper, new Vector2(width, 1));
        go.SetActive(true);
        return go;
    }

    /// <summary>A static object holding a holder of type T with `slots` spots 1 apart (left to right from `at`), and a
    /// SnapperHolder body around them. The holder's data accepts the names given.</summary>
    static T Holder<T>(string name, Vector3 at, int slots, params object[] fields) where T : SnapperHolder
    {
        return Holder<T>(name, at, slots, null, fields);
    }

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
        data.m_SnapNames.Add("Box");
        data.m_Effect = ParticleType.MagicDust;
        var h = TestWorld.Add<T>(go, "m_SnapTransforms", spots, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0],
            "m_ParameterObject", data);
        for (int i = 0; i + 1 < fields.Length; i += 2) TestWorld.Set(h, (string)fields[i], fields[i + 1]);
        TestWorld.Body(go, "HolderBody", PhysicsBodyType.SnapperHolder, new Vector2(slots + 1, 1.5f), new Vector2((slots - 1) * 0.5f, 0));
        extra?.Invoke(go);
        go.SetActive(true);
        return h;
    }

    static void World()
    {
        TestWorld.Build();
        TestWorld.Sound(CastleSounds.Snap);
        TestWorld.Effect(ParticleType.MagicDust);
    }

    [Fact]
    public void J09_DroppedOnAHolder_SnapsIntoTheNearestFreeSpot_WithEffects_AndReleasesWhenPicked()
    {
        World();
        var shelf = Holder<SnapperHolder>("Shelf", new Vector3(5, 5, 0), 3);
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6.2f, 4.4f));              // the box hangs 0.6 under the finger
        Assert.Equal("Snap", TestWorld.Model(box));
        EngineHost.Run(0.6f);
        Assert.Equal("IdleAfterSnap", TestWorld.Model(box));
        Assert.Same(shelf.GetSnapTransforms()[1], box.transform.parent);
        Assert.Equal(new Vector3(6, 5, 0), box.transform.position);
        Assert.Same(shelf, box.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(TestWorld.Plays(shelf.transform, CastleSounds.Snap));
        Assert.NotNull(GameObject.Find("MagicDust(Clone)"));

        TestWorld.Drag(new Vector3(6, 5), new Vector3(-3, 5));
        Assert.Null(box.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(1.5f);
        Assert.Equal("IdleGround", TestWorld.Model(box));
        Assert.Equal(new Snapper[3], shelf.GetSnappedSnappers());
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J09_Snapper_TakesTheFrontmostHolderThatAccepts()
    {
        World();
        var back = Holder<SnapperHolder>("Back", new Vector3(6, 5, 0), 1);
        var chosen = Holder<SnapperHolder>("Chosen", new Vector3(6, 5, -0.2f), 1);
        var full = Holder<SnapperHolder>("Full", new Vector3(6, 5, -1), 1);
        TestWorld.Obj("Occupant", full.GetSnapTransforms()[0]).AddComponent<Snapper>();
        var other = Holder<SnapperHolder>("Other", new Vector3(6, 5, -0.5f), 1);
        other.Parameters().m_SnapNames.Clear();
        Holder<SnapperHolder>("Concurrent", new Vector3(6, 5, -0.9f), 1, "m_ConcurentSnapperHolders", new SnapperHolder[] { full });
        Holder<SnapperHolder>("Hidden", new Vector3(7, 5, -0.8f), 1);                 // behind a block
        TestWorld.PolyBody("Block", new Vector3(7, 5, -2), PhysicsBodyType.InteractionBlockInvertDirection,
            new[] { new Vector2(-0.3f, -0.3f), new Vector2(0.3f, -0.3f), new Vector2(0.3f, 0.3f), new Vector2(-0.3f, 0.3f) }).transform.position = new Vector3(7, 5, -2);
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6, 4.4f));
        EngineHost.Run(0.6f);
        Assert.Equal("Chosen/Slot0", box.transform.parent.parent.name + "/" + box.transform.parent.name);
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J09_HolderFilters_ByNameOrTag_Width_AndKind()
    {
        World();
        var named = Holder<SnapperHolder>("Named", new Vector3(0, 8, 0), 1);
        named.Parameters().m_SnapTags.Add("Toy");
        var any = Holder<SnapperHolderAnySnapper>("Any", new Vector3(4, 8, 0), 1, "m_AcceptableWidth", 1.5f);
        var toyBox = Holder<XMassToyBoxSnapperHolder>("ToyBox", new Vector3(8, 8, 0), 3, "m_ObjectWidth", 1f);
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

        Assert.Equal(new[] { true, true, false, true, false }, Accepts(named, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, true, true, false }, Accepts(any, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, true, true, true }, Accepts(toyBox, small, wide, ball, toy, coat));
        Assert.Equal(new[] { true, false, false, true, false }, Accepts(narrow, small, wide, ball, toy, coat));
        Assert.Empty(TestWorld.Errors);
    }

    static bool[] Accepts(SnapperHolder h, params Snapper[] items) { return System.Array.ConvertAll(items, h.CanSnap); }

    [Fact]
    public void J09_UnlimitedHolder_StacksWhatItCannotShow_AndRefillsWhenOneIsTaken()
    {
        World();
        Transform stack = null;
        var holder = Holder<UnlimitedSnapperHolder>("Unlimited", new Vector3(5, 5, 0), 1,
            go => TestWorld.Set(go.GetComponent<SnapperHolder>(), "m_StackTranform", stack = TestWorld.Obj("Stack", go.transform).transform),
            "m_VisibleCount", 3, "m_Step", 0.01f);
        var boxes = new List<Snapper>();
        for (int i = 0; i < 4; i++) boxes.Add(Snappable("Box", new Vector3(-8 + 2 * i, 3, 0)).GetComponent<Snapper>());
        EngineHost.Step();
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

        TestWorld.Drag(new Vector3(5, 5), new Vector3(-5, 5));                    // takes the front one
        EngineHost.Run(1f);
        Assert.Equal(new[] { boxes[1], boxes[2], null }, holder.GetSnappedSnappers());
        Assert.Equal(Vector3.one, boxes[1].transform.localScale);
        Assert.True(boxes[1].transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());
        Assert.Same(stack, boxes[0].transform.parent);
        Assert.Equal("IdleGround", TestWorld.Model(boxes[3].gameObject));
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J09_HolderWithoutASnapSound_MakesNoAudio_AndAReloadedHolderTakesItsItemsBackSilently()
    {
        World();
        var quiet = Holder<SnapperHolder>("Quiet", new Vector3(5, 5, 0), 1);
        quiet.Parameters().m_SnapSound = new SoundType { m_SoundEnum = "" };
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        var pond = Holder<WaterSnapperHolder>("Pond", new Vector3(-6, 5, 0), 2, "m_Distance", 0.2f, "m_Speed", 3f);
        var duck = Snappable("Duck", new Vector3(-8, 3, 0));
        duck.transform.SetParent(pond.GetSnapTransforms()[1], false);                // where a saved world puts it back
        duck.transform.localPosition = Vector3.zero;
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(5, 4.4f));
        for (int i = 0; i < 3; i++) { EngineHost.Step(); foreach (var t in Object.FindObjectsOfType<AudioSource>()) System.Console.WriteLine("DBG " + i + " " + t.name + " " + t.transform.parent?.name); }
        Assert.Same(quiet, box.GetComponent<Snapper>().GetSnapperHolder());
        System.Console.WriteLine("DBG model " + TestWorld.Model(box));
        quiet.PlayEffects(box.GetComponent<Snapper>());
        foreach (var t in Object.FindObjectsOfType<Transform>()) if (t.name.Contains("Audio")) System.Console.WriteLine("DBG " + t.name + " " + t.parent?.name + " [" + quiet.Parameters().m_SnapSound.m_SoundEnum + "]");
        Assert.Empty(quiet.GetComponentsInChildren<AudioSource>());

        pond.PostLoad();
        Assert.Same(pond, duck.GetComponent<Snapper>().GetSnapperHolder());
        Assert.False(TestWorld.Plays(pond.transform, CastleSounds.Snap));
        var spot = pond.GetSnapTransforms()[1].localPosition;
        EngineHost.Run(0.3f);
        Assert.NotEqual(spot, pond.GetSnapTransforms()[1].localPosition);          // the pond bobs what it holds
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J09_Juicer_PoursItsColourOnce_ThenJuicesFood_AlsoAfterALoad()
    {
        World();
        var apple = Snappable("Apple", new Vector3(-2, 3, 0));
        apple.AddComponent<FoodParameters>().m_Color = Color.red;
        var first = Juicer("Juicer", new Vector3(-6, 5, 0));
        EngineHost.Step();
        Assert.False(first.CanSnap(apple.GetComponent<Snapper>()));

        TestWorld.Drag(new Vector3(-6, 5), new Vector3(-6, 5), 2);                  // a tap pours the preset colour
        Assert.Equal(Color.blue, Splash(first));
        Assert.True(first.CanSnap(apple.GetComponent<Snapper>()));

        var loaded = Juicer("Loaded", new Vector3(5, 5, 0));
        EngineHost.Step();
        loaded.ApplyState(first.GetState());
        Assert.True(loaded.CanSnap(apple.GetComponent<Snapper>()));
        TestWorld.Drag(new Vector3(5, 5), new Vector3(5, 5), 2);
        Assert.NotEqual(Color.blue, Splash(loaded));                                // no second preset pour

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(5, 4.4f));
        Assert.Equal("ShrinkDestroy", TestWorld.Model(apple));
        EngineHost.Run(2f);
        Assert.True(apple == null);
        Assert.Equal(Color.red, Splash(loaded));
        Assert.Empty(TestWorld.Errors);
    }

    static Sulciaspaude Juicer(string name, Vector3 at)
    {
        var cup = Holder<SnapperHolder>(name + "Cup", at + new Vector3(0, -2, 0), 1);
        return Holder<Sulciaspaude>(name, at, 1, go =>
        {
            var anim = TestWorld.Obj("Press", go.transform).AddComponent<Animation>();
            anim.AddClip(new AnimationClip("Press", 1f), "Press");
            anim.clip = anim.GetClip("Press");
            var h = go.GetComponent<Sulciaspaude>();
            TestWorld.Set(h, "m_Particle", TestWorld.Obj("Stream", go.transform).AddComponent<ParticleSystem>());
            TestWorld.Set(h, "m_Splash", TestWorld.Obj("Splash", go.transform).AddComponent<ParticleSystem>());
            TestWorld.Set(h, "m_Animation", anim);
            TestWorld.Set(h, "m_Contents", TestWorld.Obj("Contents", go.transform).transform);
            TestWorld.Set(h, "m_Holder", cup);
            h.Parameters().m_SnapNames.Add("Apple");
            TestWorld.Body(go, "Click", PhysicsBodyType.Click, new Vector2(1, 1));
        }, "m_Color", Color.blue);
    }

    static Color Splash(Sulciaspaude s) { return TestWorld.Get<ParticleSystem>(s, "m_Splash").main.startColor.colorMax; }
}
