// Jobs J20 (dragon compositor), J21 (colour dragons) and J22 (snake dragon), on the game-world scene of InputTests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using W = TestWorld;

public class DragonTests
{
    static readonly DragonViewType[] Six = { DragonViewType.Body, DragonViewType.Head, DragonViewType.Tail, DragonViewType.Leg, DragonViewType.Arm, DragonViewType.Neck };

    // ---- J20 scene: the dome with its composition, the dragon holder, the compositor and its buttons ----
    class Dome
    {
        public GameObject Root;
        public DragonComposition Composition;
        public DragonCompositionSH Holder;
        public DragonCompositor Compositor;
        public DragonComposeButton Compose;
        public CompositorBackButton Back;
        public GameObject[] Stars;
        public Dictionary<DragonViewType, CompositorSnapperHolder> Slots = new Dictionary<DragonViewType, CompositorSnapperHolder>();
    }

    static GameObject Part(DragonViewType type, bool template)
    {
        var go = EngineHost.CreatePrefab((template ? "T" : "D") + type);
        W.Obj("Pivot", go.transform);
        W.Add<DragonObjectType>(go, "m_Type", type, "m_TemplatePart", template);
        W.Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        go.AddComponent<DragonCompositorObjectBehaviourModel>();
        W.Add<CompositorSnapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        go.AddComponent<ColorDragonPart>();
        Serialized(go);
        return go;
    }

    /// <summary>What the serializer gives fields left empty in the inspector: empty arrays, lists and strings.</summary>
    static void Serialized(GameObject root)
    {
        const System.Reflection.BindingFlags f = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var fi in t.GetFields(f))
                {
                    if (fi.GetValue(c) != null || !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = fi.FieldType;
                    if (ft.IsArray) fi.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) fi.SetValue(c, "");
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) fi.SetValue(c, Activator.CreateInstance(ft));
                }
    }

    static Color Grey(float v) { return new Color(v, v, v, 1f); }

    /// <summary>The SDK's account reply: the dragon creator area ("D") paid for, or nothing paid.</summary>
    static void Account(bool dragonCreatorPaid)
    {
        typeof(ValraDex.AlvitroHelper).GetMethod("OnAccountReply", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { dragonCreatorPaid ? "{\"areas\":[\"D\"]}" : "{\"areas\":[]}" });
    }

    static Dome BuildDome(bool loadParts = true, bool paid = true)
    {
        var d = new Dome();
        Account(paid);
        Dictionary<DragonViewType, GameObject> parts = null;
        W.Build(root =>
        {
            parts = Six.Concat(new[] { DragonViewType.Wings }).ToDictionary(t => t, t => Part(t, false));
            var templates = Six.Concat(new[] { DragonViewType.Wings }).Select(t => Part(t, true)).ToArray();
            // The built dragon: a model with one hook per part slot of the composition, as the save paths name them.
            var dragon = EngineHost.CreatePrefab("ColorDragon");
            var model = W.Obj("Model", W.Obj("Scaler", dragon.transform).transform);
            foreach (var k in parts.Keys) W.Obj("H" + k, model.transform);
            W.Add<DynamicObject>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
            dragon.AddComponent<DynamicPosition>();
            dragon.AddComponent<ColorDragonBehaviourModel>();
            W.Add<Snapper>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
            dragon.AddComponent<ColorDragonCharacter>();
            Serialized(dragon);

            var t = root.transform;
            W.Add<GlobalPrecacheManager>(W.Obj("GlobalPrecache", t), "m_DynamicObjects", new GameObject[0]);
            W.Add<ProjectPrecacheManager>(W.Obj("ProjectPrecache", t), "m_DynamicObjects",
                parts.Values.Concat(templates).Concat(new[] { dragon }).ToArray());
            W.Obj("PrefabsManager", t).AddComponent<PrefabsManager>();
            W.Obj("StateManager", t).AddComponent<StateManager>();
            W.Add<DragonHouseManager>(W.Obj("DragonHouseManager", t),
                "m_MainColor", new[] { Grey(0.1f), Grey(0.2f), Grey(0.3f) }, "m_RandomizatorColor", new[] { Grey(0.4f), Grey(0.5f), Grey(0.6f) },
                "m_Hue", new[] { 0f, 0.5f, 0.25f }, "m_DragonColor", new[] { Color.red, Color.green, Color.blue, Color.yellow },
                "m_DragonColorAlternate", new[] { Color.cyan, Color.cyan, Color.cyan, Color.cyan },
                "m_DragonColorAlternate2", new[] { Color.magenta, Color.magenta, Color.magenta, Color.magenta },
                "m_FireNames", new[] { "Fire0" }, "m_ColorDragonParts", templates);

            d.Root = W.Obj("DragonHouse", W.Floors[0]);
            var house = d.Root.transform;
            house.position = new Vector3(8, 2, 0);
            // The composition: a static object whose part holders take one part each on their own transform.
            var comp = W.Obj("DragonComposition", house);
            comp.SetActive(false);
            comp.AddComponent<StaticObject>();
            var marker = W.Add<CompositorConnectionMarker>(W.Obj("Marker", house), "m_SpriteRenderer", W.Obj("MarkerSprite", house).AddComponent<SpriteRenderer>());
            foreach (var type in parts.Keys)
            {
                var h = W.Obj("H" + type, comp.transform);
                d.Slots[type] = W.Add<CompositorSnapperHolder>(h, "m_SnapTransforms", new List<Transform> { h.transform }, "m_SnapTransformName", "Pivot",
                    "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_Marker", marker, "m_ShowOnSnap", new Transform[0],
                    "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            }
            var anim = W.Obj("DomeAnimation", house);
            var animation = anim.AddComponent<Animation>();
            animation.clip = new AnimationClip("Dome", 1f);
            var opti = W.Add<OptiTwoStateAnimationController>(anim, "m_Animation", animation);
            var domePhysics = W.Obj("DomePhysics", house);
            W.Body(domePhysics, "Glass", PhysicsBodyType.Others, new Vector2(4, 4));
            var dome = W.Add<DragonDome>(W.Obj("Dome", house), "m_DomePhysics", domePhysics.transform, "m_DomeGraphics", W.Obj("Glass", house).transform);
            var hint = W.Obj("Hint", house).AddComponent<StaticHint>();
            var holder = W.Obj("DragonHolder", house);
            d.Composition = W.Add<DragonComposition>(comp, "m_Animation", opti, "m_Dome", dome, "m_Hint", hint);
            d.Holder = W.Add<DragonCompositionSH>(holder, "m_SnapTransforms", new List<Transform> { W.Obj("Spot", holder.transform).transform },
                "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_Composition", d.Composition,
                "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            W.Set(d.Composition, "m_Holder", d.Holder);

            // The compositor with its star row, and the two buttons of the dome.
            var c = W.Obj("DragonCompositor", t);
            d.Stars = Enumerable.Range(0, 6).Select(i => W.Obj("Star" + i, c.transform)).ToArray();
            var stars = W.Add<ColorDragonCompositorStars>(W.Obj("Stars", c.transform), "m_Stars",
                d.Stars.Select(s => W.Add<ColorDragonCompositorStar>(s, "m_OnOffGameObject", W.Obj("On", s.transform))).ToArray());
            d.Compositor = W.Add<DragonCompositor>(c, "m_Zoom", 2f, "m_CircleRadius", 0.5f, "m_CompositionDestination", W.Obj("Destination", house).transform,
                "m_DragonComposition", d.Composition, "m_InitialType", DragonViewType.Body, "m_Stars", stars, "m_InsideParticles", new ParticleSystem[0],
                "m_MaterialColorTransforms", new Transform[0]);
            var point = W.Obj("CameraPoint", house);
            var compose = W.Obj("ComposeButton", house);
            compose.transform.position = new Vector3(4, 3, -1);
            d.Compose = W.Add<DragonComposeButton>(compose, "m_DragonHolder", d.Holder, "m_InsideParticles", new ParticleSystem[0],
                "m_Composition", d.Composition, "m_Compositor", d.Compositor, "m_CameraPoint", point.transform);
            W.Body(compose, "Click", PhysicsBodyType.Click, Vector2.one);
            var back = W.Obj("BackButton", house);
            back.transform.position = new Vector3(12, 3, -1);
            d.Back = W.Add<CompositorBackButton>(back, "m_Compositor", d.Compositor);
            W.Body(back, "Click", PhysicsBodyType.Click, Vector2.one);
            // The dome's area lock, which stands aside once the area is paid for.
            var locker = W.Obj("DragonCreatorLock", house);
            W.Add<FloorLockType>(locker, "m_MainKey", "dragon_creator", "m_Background", W.Obj("LockBackground", locker.transform).AddComponent<SpriteRenderer>(),
                "m_Dialog", W.Obj("LockDialog", locker.transform).transform, "m_NoPurchaseObject", W.Obj("NoBuy", locker.transform));
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());
        d.Composition.gameObject.SetActive(true);
        if (loadParts)
            foreach (var type in Six)
                d.Slots[type].FastSnap(ObjectInstanceCreator.StaticCreateObject(parts[type]).GetComponent<Snapper>());
        // The world loader's last pass.
        foreach (var o in d.Root.GetComponentsInChildren<InteractableObject>()) o.PostLoad();
        EngineHost.Step();
        return d;
    }

    static void Tap(Vector3 world)
    {
        Input.SetTouch(0, W.Screen(world), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, W.Screen(world), TouchPhase.Ended);
        EngineHost.Step();
    }

    static int RealParts(Dome d) { return d.Composition.GetComponentsInChildren<DragonObjectType>().Count(o => !o.IsTemplatePart()); }

    [Fact]
    public void J20_ComposeButtonTakesTheDragonApart_BackButtonBuildsItAgain()
    {
        var d = BuildDome();
        var dragon = d.Holder.GetAnySnappedSnapper();
        Assert.NotNull(dragon);
        Assert.Equal(6, dragon.GetComponentsInChildren<Transform>().Count(t => t.name == "Part"));
        Assert.Equal(0, RealParts(d));

        Tap(d.Compose.transform.position);
        EngineHost.Run(2f);
        Assert.True(d.Compositor.IsOpened(), string.Join("\n", W.Errors));
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(6, RealParts(d));
        Assert.All(d.Stars, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));

        Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.NotNull(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(0, RealParts(d));
        Assert.Empty(W.Errors);
    }
}
public class DragonDebug
{
    [Fact]
    public void Dbg()
    {
        var d = typeof(DragonTests).GetMethod("BuildDome", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).Invoke(null, new object[]{true});
        var dome = d;
        var compose = (DragonComposeButton)d.GetType().GetField("Compose").GetValue(d);
        var pos = compose.transform.position;
        var logs = new List<string>();
        Application.logMessageReceived += (m, s, t) => logs.Add(t + ": " + m);
        Console.WriteLine("screen " + TestWorld.Screen(pos) + " " + Screen.width + "x" + Screen.height);
        var bodies = compose.GetComponentsInChildren<PhysicsBody>();
        Console.WriteLine("bodies " + bodies.Length + " enabled " + string.Join(",", bodies.Select(b => b.IsEnabled() + " " + b.Collides(pos))));
        Input.SetTouch(0, TestWorld.Screen(pos), TouchPhase.Began);
        EngineHost.Step();
        var pm = InputProcess.Instance.GetPLacementModels()[0];
        Console.WriteLine("pm " + pm);
        Input.SetTouch(0, TestWorld.Screen(pos), TouchPhase.Ended);
        EngineHost.Step();
        Console.WriteLine(string.Join("\n", logs));
    }
}
