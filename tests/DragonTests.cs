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
        W.Body(go, "Shape", PhysicsBodyType.DynamicInteraction, Vector2.one);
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

    static string Text(params Color[] c) { return string.Join(" ", c); }

    static Color Grey(float v) { return new Color(v, v, v, 1f); }

    /// <summary>The managers the dragon scenes add to the game world: prefab caches, state, the dragon-house palettes.</summary>
    static void Managers(Transform t, GameObject[] prefabs, GameObject[] templates)
    {
        W.Add<GlobalPrecacheManager>(W.Obj("GlobalPrecache", t), "m_DynamicObjects", new GameObject[0]);
        W.Add<ProjectPrecacheManager>(W.Obj("ProjectPrecache", t), "m_DynamicObjects", prefabs);
        W.Obj("PrefabsManager", t).AddComponent<PrefabsManager>();
        W.Obj("StateManager", t).AddComponent<StateManager>();
        W.Add<DragonHouseManager>(W.Obj("DragonHouseManager", t),
            "m_MainColor", new[] { Grey(0.1f), Grey(0.2f), Grey(0.3f) }, "m_RandomizatorColor", new[] { Grey(0.4f), Grey(0.5f), Grey(0.6f) },
            "m_Hue", new[] { 0f, 0.5f, 0.25f }, "m_DragonColor", new[] { Color.red, Color.green, Color.blue, Color.yellow },
            "m_DragonColorAlternate", new[] { Color.cyan, Color.cyan, Color.cyan, Color.cyan },
            "m_DragonColorAlternate2", new[] { Color.magenta, Color.magenta, Color.magenta, Color.magenta },
            "m_FireNames", new[] { "Fire0" }, "m_ColorDragonParts", templates);
    }

    /// <summary>The SDK's account reply: the dragon creator area ("D") paid for, or nothing paid.</summary>
    static void Account(bool dragonCreatorPaid)
    {
        typeof(ValraDex.AlvitroHelper).GetMethod("OnAccountReply", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { dragonCreatorPaid ? "{\"areas\":[\"D\"]}" : "{\"areas\":[]}" });
    }

    static Dome BuildDome(int loaded = 6, bool paid = true)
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
            Managers(t, parts.Values.Concat(templates).Concat(new[] { dragon }).ToArray(), templates);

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
        foreach (var type in Six.Take(loaded))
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
        Assert.True(d.Compositor.IsOpened());
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(6, RealParts(d));
        // The missing seventh type gets a template part.
        Assert.Equal(DragonViewType.Wings, Assert.Single(d.Composition.GetComponentsInChildren<DragonObjectType>(), o => o.IsTemplatePart()).GetObjectType());
        Assert.All(d.Stars, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));

        Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.NotNull(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(0, RealParts(d));
        Assert.Empty(W.Errors);
    }

    static bool Shapes(Dome d) { return d.Composition.GetComponentsInChildren<PhysicsPolygon>().All(b => b.IsEnabled()); }

    [Fact]
    public void J20_UnpaidDomeStaysShut_PartialDragonKeepsItsPartsWithTheirBodiesBack()
    {
        var locked = BuildDome(paid: false);
        Tap(locked.Compose.transform.position);
        EngineHost.Run(1f);
        Assert.False(locked.Compositor.IsOpened());
        Assert.NotNull(locked.Holder.GetAnySnappedSnapper());

        // Five parts make no dragon: they stay in the dome, five stars, the glass shown; after building the parts'
        // own bodies are back on as after loading.
        var d = BuildDome(loaded: 5);
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.True(Shapes(d));
        Tap(d.Compose.transform.position);
        EngineHost.Run(2f);
        Assert.True(d.Compositor.IsOpened());
        Assert.Equal(new[] { true, true, true, true, true, false }, d.Stars.Select(s => s.transform.GetChild(0).gameObject.activeSelf));
        Assert.False(Shapes(d));
        Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(5, RealParts(d));
        Assert.True(Shapes(d));
        Assert.Empty(W.Errors);
    }

    static MeshFilter Painted(string name, Transform parent, CompositorObjectColorContainerType type)
    {
        var go = W.Obj(name, parent);
        var mesh = new Mesh();
        mesh.colors = new[] { Color.white, new Color(1f, 0.5f, 0f, 1f) };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        W.Add<CompositorObjectColorContainer>(go, "m_Type", type);
        return go.GetComponent<MeshFilter>();
    }

    [Fact]
    public void J20_HouseButtonOpensTheHouseEditor_SwatchRecoloursTheActivePart()
    {
        MeshFilter plain = null, shifted = null, window = null;
        DragonHouseComposeButton button = null;
        DragonHouseCompositor compositor = null;
        CompositorColor[] swatches = null;
        W.Build(root =>
        {
            Managers(root.transform, new GameObject[0], new GameObject[0]);
            var house = W.Obj("House", W.Floors[0]);
            house.transform.position = new Vector3(-8, 2, 0);
            var comp = W.Obj("HouseComposition", house.transform);
            var body = W.Obj("Body", comp.transform);
            body.AddComponent<StaticObject>();
            W.Add<DragonHouseObjectType>(body, "m_Type", DragonHouseViewType.Body);
            plain = Painted("Paint", body.transform, CompositorObjectColorContainerType.HouseColor);
            shifted = Painted("Glow", body.transform, CompositorObjectColorContainerType.HouseRandomizator);
            var win = W.Obj("Window", comp.transform);
            win.AddComponent<StaticObject>();
            W.Add<DragonHouseObjectType>(win, "m_Type", DragonHouseViewType.Window);
            window = Painted("Pane", win.transform, CompositorObjectColorContainerType.HouseColor);
            var composition = comp.AddComponent<DragonHouseComposition>();

            var c = W.Obj("HouseCompositor", root.transform);
            compositor = W.Add<DragonHouseCompositor>(c, "m_Zoom", 2f, "m_CircleRadius", 0.5f, "m_LeftCentrise", W.Obj("Left", c.transform).transform,
                "m_RightCentrise", W.Obj("Right", c.transform).transform, "m_CompositionDestination", W.Obj("Destination", house.transform).transform,
                "m_InitialType", DragonHouseViewType.Body);
            var palette = W.Obj("Palette", c.transform);
            var colorRoot = W.Add<CompositorColorRootBase>(palette, "m_Compositor", compositor);
            swatches = Enumerable.Range(0, 3).Select(i =>
            {
                var sw = W.Obj("Swatch" + i, palette.transform);
                sw.transform.position = new Vector3(-10 + 2 * i, 1, -1);
                W.Body(sw, "Click", PhysicsBodyType.Click, Vector2.one);
                return W.Add<CompositorColor>(sw, "m_Type", CompositorObjectColorContainerType.HouseColor, "m_Index", i, "m_Root", colorRoot);
            }).ToArray();
            var point = W.Obj("CameraPoint", house.transform);
            var b = W.Obj("HouseButton", house.transform);
            b.transform.position = new Vector3(-2, 3, -1);
            W.Body(b, "Click", PhysicsBodyType.Click, Vector2.one);
            button = W.Add<DragonHouseComposeButton>(b, "m_Composition", composition, "m_Compositor", compositor, "m_CameraPoint", point.transform);
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());

        Tap(button.transform.position);
        EngineHost.Run(1f);
        Assert.True(compositor.IsOpened());
        Tap(swatches[2].transform.position);
        // The standard house colour multiplies the mesh colours; the randomizator palette shifts the hue first (0.25 here).
        Assert.Equal(Text(Grey(0.3f), new Color(0.3f, 0.15f, 0f, 1f)), Text(plain.mesh.colors));
        Assert.Equal(Text(Grey(0.6f), new Color(0f, 0.6f, 0f, 1f)), Text(shifted.mesh.colors));
        Assert.NotEqual(Grey(0.3f), window.mesh.colors[0]);
        Assert.Empty(W.Errors);
    }

    // ---- J21: colour dragons in the game world ----
    class Dragon
    {
        public GameObject Go;
        public ColorDragonBehaviourModel Model;
        public ColorDragonHeadControl Head;
        public ColorDragonFire Fire;
        public ColorDragonHands Hands;
        public ColorDragonFlipDragger Flip;
        public string State { get { return Model.GetCurModelType(); } }
    }

    /// <summary>The game world with the dragon managers, the fire art that Resources holds, and any extra objects.</summary>
    static void DragonWorld(Action<Transform> extra = null)
    {
        W.Build(root =>
        {
            Managers(root.transform, new GameObject[0], new GameObject[0]);
            W.Obj("ColorDragonLogic", root.transform).AddComponent<ColorDragonLogic>();
            for (int i = 0; i < 2; i++)
            {
                var fire = EngineHost.CreatePrefab("Fire" + i);
                W.Obj("Flame", fire.transform).AddComponent<ColorDragonFireBase>();
                Serialized(fire);
                Resources.Register("DragonFires/Fire" + i, fire);
            }
            W.Set(DragonHouseManagerOf(root), "m_FireNames", new[] { "Fire0", "Fire1" });
            extra?.Invoke(root.transform);
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());
    }

    static DragonHouseManager DragonHouseManagerOf(GameObject root) { return root.GetComponentInChildren<DragonHouseManager>(true); }

    /// <summary>A composed dragon standing at `at`, rebuilt from (empty) save data as the world loader does, so its
    /// post-creation setup runs: body on the ground (2 high), head at the front top, hands, fire with its folder.</summary>
    static Dragon ColorDragonAt(Vector3 at)
    {
        var go = new GameObject("ColorDragon");
        go.SetActive(false);
        go.transform.SetParent(W.Dynamic[0], false);
        go.transform.position = at;
        W.Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        W.Add<ObjectBottom>(go, "m_Width", 2f);
        go.AddComponent<ColorDragonDecition>();
        var d = new Dragon { Go = go, Model = go.AddComponent<ColorDragonBehaviourModel>() };
        W.Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        W.Add<ColorDragonCharacter>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataCharacterBase>());
        W.Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2), new Vector2(0, 1));
        W.Body(go, "SnapBody", PhysicsBodyType.Snapper, new Vector2(2, 2), new Vector2(0, 1));
        var model = W.Obj("Model", W.Obj("Scaler", go.transform).transform).transform;
        W.Obj("SHTransSit", model);
        d.Flip = W.Add<ColorDragonFlipDragger>(go, "m_CompositionTransform", model, "m_Model", model);
        var fire = W.Obj("Fire", model);
        fire.transform.localPosition = new Vector3(-1.5f, 2, 0);
        W.Obj("FireBack", model);
        d.Fire = W.Add<ColorDragonFire>(fire, "m_FireFolder", W.Obj("FireFolder", fire.transform).transform);
        var head = W.Obj("Head", model);
        head.transform.localPosition = new Vector3(-1f, 2.5f, -0.5f);
        W.Body(head, "HeadClick", PhysicsBodyType.Click, Vector2.one);
        var switching = W.Obj("HeadSwitching", model).AddComponent<ColorDragonHeadSwitching>();
        d.Head = W.Add<ColorDragonHeadControl>(head, "m_PositionSwitch", switching, "m_NeckRoot", model, "m_Fire", d.Fire,
            "m_HeadColliderConpositor", W.Body(head, "CompositorCollider", PhysicsBodyType.Others, Vector2.one));
        var hands = W.Obj("Hands", model);
        hands.transform.localPosition = new Vector3(-0.5f, 1f, 0);
        var handsAnimator = W.Obj("HandsAnimator", hands.transform).AddComponent<ColorDragonHandsAnimator>();
        d.Hands = W.Add<ColorDragonHands>(hands, "m_Animator", handsAnimator, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
        Serialized(go);
        go.SetActive(true);
        go.GetComponent<ColorDragonCharacter>().ApplyState(new ColorDragonMicroSaveData { Ids = new string[0], Paths = new string[0],
            DisplacementName = new string[0], Colors = new ColorCompositionMicroSaaveData { Type = new int[0], Index = new int[0] } });
        d.Model.ApplyState(new BehaviourModelBaseMicroSaveData { Model = "IdleGround" });
        EngineHost.Step();
        return d;
    }

    [Fact]
    public void J21_DraggedDragonFliesWhenDroppedInTheAir_LandsWhenDroppedOnTheGround()
    {
        DragonWorld();
        var d = ColorDragonAt(new Vector3(0, 1, 0));
        W.Drag(new Vector3(0, 2), new Vector3(4, 6));
        EngineHost.Run(2f);
        Assert.Equal("IdleGroundFly", d.State);
        Assert.Contains(d.Model, ColorDragonLogic.Instance.GetAutoFlyDragons());
        Assert.True(d.Go.transform.position.y > 3f, "it hovers in the air");

        var p = d.Go.transform.position;
        W.Drag(p + Vector3.up, new Vector3(-3, 1.4f));
        EngineHost.Run(2f);
        Assert.Equal("IdleGround", d.State);
        Assert.Contains(d.Model, ColorDragonLogic.Instance.GetStanding());
        Assert.DoesNotContain(d.Model, ColorDragonLogic.Instance.GetAutoFlyDragons());
        Assert.Equal(1f, d.Go.transform.position.y, 0.05f);
        Assert.Empty(W.Errors);
    }

    static Animation Bell(GameObject go)
    {
        var a = go.AddComponent<Animation>();
        a.playAutomatically = false;
        a.AddClip(new AnimationClip("DShop_BellRing", 1f), "DShop_BellRing");
        return a;
    }

    static T Caller<T>(Transform parent, string name, Vector3 at, params object[] fields) where T : ColorDragonCallBase
    {
        var go = W.Obj(name, parent);
        go.transform.position = at;
        W.Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
        return W.Add<T>(go, fields);
    }

    [Fact]
    public void J21_ShopBellCallsEveryDragonToCircleTheCentre()
    {
        DShopBell bell = null;
        Transform centre = null;
        DragonWorld(t =>
        {
            centre = W.Obj("FlyCentre", t).transform;
            centre.position = new Vector3(0, 6, 0);
            bell = Caller<DShopBell>(W.Floors[0], "DShopBell", new Vector3(6, 3, -1), "m_FlyCenterTransform", centre, "m_CenterRadius", 4f);
            W.Set(bell, "m_Animation", Bell(bell.gameObject));
        });
        var a = ColorDragonAt(new Vector3(-6, 1, 0));
        var b = ColorDragonAt(new Vector3(-2, 1, 0));
        W.Drag(new Vector3(-6, 2), new Vector3(-5, 6));
        EngineHost.Run(1f);
        Assert.Equal("IdleGroundFly", a.State);

        Tap(bell.transform.position);
        Assert.NotEqual("AutoFly", a.State);
        EngineHost.Run(1f);
        Assert.Equal("AutoFly", a.State);
        Assert.Equal("AutoFly", b.State);
        EngineHost.Run(12f);
        foreach (var d in new[] { a, b })
        {
            Assert.Contains(d.Model, ColorDragonLogic.Instance.GetAutoFlyDragons());
            var p = d.Go.transform.position;
            // On the ring of radius 4 (x) and 2.8 (y) around the centre.
            Assert.InRange(((Vector2)(p - centre.position)).magnitude, 1.5f, 5f);
        }
        Assert.Empty(W.Errors);
    }

    [Theory]
    [InlineData(HorseSnapDirection.Right, true)]
    [InlineData(HorseSnapDirection.Any, false)]
    public void J21_HouseBellSnapsADragonIntoItsHouse_StandCallLandsOneFacingItsDirection(HorseSnapDirection direction, bool flipped)
    {
        ColorDragonSnapperHolderCall houseBell = null;
        PandoraGongStandCall stand = null;
        DragonLeftRightSnapperHolder house = null;
        DragonWorld(t =>
        {
            var h = W.Obj("DragonHouseHolder", W.Floors[0]);
            h.transform.position = new Vector3(8, 5, 0);
            var holderData = ScriptableObject.CreateInstance<DataSnapperHolder>();
            holderData.m_SnapNames.Add("ColorDragon");
            house = W.Add<DragonLeftRightSnapperHolder>(h, "m_SnapTransforms", new List<Transform> { W.Obj("Spot", h.transform).transform },
                "m_ParameterObject", holderData);
            houseBell = Caller<ColorDragonSnapperHolderCall>(W.Floors[0], "HouseBell", new Vector3(6, 3, -1), "m_SnapperHolder", house,
                "m_Graphics", W.Obj("BellGraphics", h.transform).transform);
            W.Set(houseBell, "m_Animation", Bell(houseBell.gameObject));
            var place = W.Body(W.Obj("StandPlace", W.Floors[0]), "Place", PhysicsBodyType.Others, new Vector2(0.2f, 0.2f));
            place.transform.position = new Vector3(-8, 1, 0);
            stand = Caller<PandoraGongStandCall>(W.Floors[0], "GateStand", new Vector3(-6, 3, -1), "m_StandPlaces", new PhysicsBody[] { place },
                "m_Direction", direction);
        });
        // The world loader's last pass shows the house bell.
        houseBell.PostLoad();
        var a = ColorDragonAt(new Vector3(-2, 1, 0));

        Tap(houseBell.transform.position);
        Assert.Equal("DirectHouses", a.State);
        EngineHost.Run(20f);
        Assert.Same(a.Go.GetComponent<Snapper>(), house.GetAnySnappedSnapper());
        Assert.Contains(a.Model, ColorDragonLogic.Instance.GetSnapped());

        Tap(stand.transform.position);
        Assert.Equal("DirectGates", a.State);
        Assert.Null(house.GetAnySnappedSnapper());
        for (int i = 0; i < 20; i++) { EngineHost.Run(1f); Console.WriteLine(a.Go.transform.position + " " + a.State + " " + string.Join(";", W.Errors)); }
        Assert.Equal("IdleGround", a.State);
        Assert.Equal(-8f, a.Go.transform.position.x, 0.3f);
        Assert.Equal(flipped, a.Flip.GetFlip());
        Assert.Empty(W.Errors);
    }
}
