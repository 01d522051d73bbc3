// Jobs J20 (dragon compositor), J21 (colour dragons) and J22 (snake dragon), on the game-world scene of InputTests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using W = TestWorld;

/// <summary>
/// Each test builds its scene in code through the TestWorld helpers (aliased W). It then drives the
/// scene with taps, drags, held touches and EngineHost time steps, and ends by asserting that
/// W.Errors is empty.
/// </summary>
public class DragonTests
{
    /// <summary>
    /// These are the six part types a loaded dragon can carry; Wings is added as a seventh type
    /// wherever every slot is needed, so with all six loaded the Wings slot is the one left empty.
    /// </summary>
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
        /// <summary>
        /// Each star object gets a single child named On, so GetChild(0) in the tests reads whether
        /// that star is lit.
        /// </summary>
        public GameObject[] Stars;
        /// <summary>
        /// There is one CompositorSnapperHolder per part type, Wings included, filled by BuildDome
        /// and keyed by that type.
        /// </summary>
        public Dictionary<DragonViewType, CompositorSnapperHolder> Slots = new Dictionary<DragonViewType, CompositorSnapperHolder>();
    }

    /// <summary>
    /// Builds one dragon-part prefab named "T" or "D" plus the type, for example "THead" for a
    /// template and "DHead" for a real part, and marks it as a template or not through
    /// DragonObjectType.
    /// </summary>
    static GameObject Part(DragonViewType type, bool template)
    {
        var go = EngineHost.CreatePrefab((template ? "T" : "D") + type);
        // The child named Pivot is what every composition slot looks for through
        // m_SnapTransformName "Pivot", so a part snaps by this child.
        W.Obj("Pivot", go.transform);
        W.Add<DragonObjectType>(go, "m_Type", type, "m_TemplatePart", template);
        W.Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        go.AddComponent<DragonCompositorObjectBehaviourModel>();
        W.Add<CompositorSnapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        go.AddComponent<ColorDragonPart>();
        W.Body(go, "Shape", PhysicsBodyType.DynamicInteraction, Vector2.one);
        // This runs last, so only the fields that the W.Add calls above left null are given empty
        // values.
        Serialized(go);
        return go;
    }

    /// <summary>What the serializer gives fields left empty in the inspector: empty arrays, lists and strings.</summary>
    static void Serialized(GameObject root)
    {
        // DeclaredOnly, together with the base-type walk below, visits each class level's fields
        // once, including private fields of base classes that a flattened GetFields would skip.
        const System.Reflection.BindingFlags f = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        // The true argument includes inactive children, so objects that start disabled are filled
        // too.
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var fi in t.GetFields(f))
                {
                    // A field is filled only when it is still null and is public or marked
                    // SerializeField; every other field keeps its value.
                    if (fi.GetValue(c) != null || !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = fi.FieldType;
                    // Arrays become zero-length arrays of their element type, strings become "",
                    // and List<T> becomes a new empty list; fields of any other type stay null.
                    if (ft.IsArray) fi.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) fi.SetValue(c, "");
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) fi.SetValue(c, Activator.CreateInstance(ft));
                }
    }

    /// <summary>
    /// Colours are compared as their joined ToString text, so two colours match when their printed
    /// forms match.
    /// </summary>
    static string Text(params Color[] c) { return string.Join(" ", c); }

    static Color Grey(float v) { return new Color(v, v, v, 1f); }

    /// <summary>The managers the dragon scenes add to the game world: prefab caches, state, hints, the dragon-house palettes.</summary>
    static void Managers(Transform root, GameObject[] prefabs, GameObject[] templates)
    {
        // Woken first, as the project's script order has the managers before the objects that use them.
        var t = W.Obj("DragonManagers", root).transform;
        t.SetAsFirstSibling();
        W.Obj("GlobalPrecache", t).AddComponent<GlobalPrecacheManager>();
        // The project precache receives every prefab the scene may instantiate; BuildDome passes
        // its fifteen (seven parts, seven templates and the dragon).
        W.Add<ProjectPrecacheManager>(W.Obj("ProjectPrecache", t), "m_DynamicObjects", prefabs);
        W.Obj("PrefabsManager", t).AddComponent<PrefabsManager>();
        W.Obj("StateManager", t).AddComponent<StateManager>();
        W.Add<HintsManager>(W.Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        // The palettes are indexed alike: swatch index i picks m_MainColor[i],
        // m_RandomizatorColor[i] and m_Hue[i], so index 2 gives Grey(0.3), Grey(0.6) and a 0.25
        // hue shift. m_FireNames matches the "DragonFires/Fire" + i entries that DragonWorld
        // registers, and m_ColorDragonParts are the templates that GetColorDragonTemplate hands
        // out.
        W.Add<DragonHouseManager>(W.Obj("DragonHouseManager", t),
            "m_MainColor", new[] { Grey(0.1f), Grey(0.2f), Grey(0.3f) }, "m_RandomizatorColor", new[] { Grey(0.4f), Grey(0.5f), Grey(0.6f) },
            "m_Hue", new[] { 0f, 0.5f, 0.25f }, "m_DragonColor", new[] { Color.red, Color.green, Color.blue, Color.yellow },
            "m_DragonColorAlternate", new[] { Color.cyan, Color.cyan, Color.cyan, Color.cyan },
            "m_DragonColorAlternate2", new[] { Color.magenta, Color.magenta, Color.magenta, Color.magenta },
            "m_FireNames", new[] { "Fire0", "Fire1" }, "m_ColorDragonParts", templates);
    }

    /// <summary>The SDK's account reply: the dragon creator area ("D") paid for, or nothing paid.</summary>
    static void Account(bool dragonCreatorPaid)
    {
        // Calls the non-public static OnAccountReply handler by reflection with a JSON reply whose
        // areas list holds "D" or is empty.
        typeof(ValraDex.AlvitroHelper).GetMethod("OnAccountReply", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { dragonCreatorPaid ? "{\"areas\":[\"D\"]}" : "{\"areas\":[]}" });
    }

    /// <summary>
    /// Builds the dragon-house scene and snaps the first `loaded` types of Six into their slots.
    /// With the default of six, the parts end up as a built dragon in the holder; with five, Neck
    /// is missing and the parts stay in the dome.
    /// </summary>
    static Dome BuildDome(int loaded = 6, bool paid = true)
    {
        var d = new Dome();
        // The account is set before W.Build because the dome's lock reads it while the scene is
        // built.
        Account(paid);
        // This is declared outside the build lambda so that the snapping after the build can
        // instantiate the same part prefabs.
        Dictionary<DragonViewType, GameObject> parts = null;
        W.Build(root =>
        {
            // Seven real part prefabs are created, one per type, keyed by type.
            parts = Six.Concat(new[] { DragonViewType.Wings }).ToDictionary(t => t, t => Part(t, false));
            var templates = Six.Concat(new[] { DragonViewType.Wings }).Select(t => Part(t, true)).ToArray();
            // The built dragon: a model with one hook per part slot of the composition, as the save paths name them.
            var dragon = EngineHost.CreatePrefab("ColorDragon");
            var model = W.Obj("Model", W.Obj("Scaler", dragon.transform).transform);
            // Each hook is named "H" plus a type, matching the slot objects the composition
            // creates below.
            foreach (var k in parts.Keys) W.Obj("H" + k, model.transform);
            W.Add<DynamicObject>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
            dragon.AddComponent<DynamicPosition>();
            dragon.AddComponent<ColorDragonBehaviourModel>();
            W.Add<Snapper>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
            dragon.AddComponent<ColorDragonCharacter>();
            Serialized(dragon);

            var t = root.transform;
            // The prefab list is 7 parts, 7 templates and 1 dragon; only the templates go to the
            // house manager as colour-dragon parts.
            Managers(t, parts.Values.Concat(templates).Concat(new[] { dragon }).ToArray(), templates);

            d.Root = W.Obj("DragonHouse", W.Floors[0]);
            var house = d.Root.transform;
            house.position = new Vector3(8, 2, 0);
            // The composition: a static object whose part holders take one part each on their own transform.
            var comp = W.Obj("DragonComposition", house);
            comp.AddComponent<StaticObject>();
            var marker = W.Add<CompositorConnectionMarker>(W.Obj("Marker", house), "m_SpriteRenderer", W.Obj("MarkerSprite", house).AddComponent<SpriteRenderer>());
            foreach (var type in parts.Keys)
            {
                var h = W.Obj("H" + type, comp.transform);
                // Each slot snaps onto its own object, through the part's Pivot child. All slots
                // share one connection marker, and each gets fresh holder data.
                d.Slots[type] = W.Add<CompositorSnapperHolder>(h, "m_SnapTransforms", new List<Transform> { h.transform }, "m_SnapTransformName", "Pivot",
                    "m_Marker", marker, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            }
            var anim = W.Obj("DomeAnimation", house);
            var animation = anim.AddComponent<Animation>();
            animation.clip = new AnimationClip("Dome", 1f);
            var opti = W.Add<OptiTwoStateAnimationController>(anim, "m_Animation", animation);
            var domePhysics = W.Obj("DomePhysics", house);
            W.Body(domePhysics, "Glass", PhysicsBodyType.Others, new Vector2(4, 4));
            // The dome's glass is a 4 by 4 body of type Others on its own child, given to
            // DragonDome as m_DomePhysics.
            var dome = W.Add<DragonDome>(W.Obj("Dome", house), "m_DomePhysics", domePhysics.transform, "m_DomeGraphics", W.Obj("Glass", house).transform);
            var hint = W.Obj("Hint", house).AddComponent<StaticHint>();
            var holder = W.Obj("DragonHolder", house);
            d.Composition = W.Add<DragonComposition>(comp, "m_Animation", opti, "m_Dome", dome, "m_Hint", hint);
            d.Holder = W.Add<DragonCompositionSH>(holder, "m_SnapTransforms", new List<Transform> { W.Obj("Spot", holder.transform).transform },
                "m_Composition", d.Composition, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            // The composition and its holder refer to each other, so the holder is made with
            // m_Composition first and m_Holder is set on the composition afterwards.
            W.Set(d.Composition, "m_Holder", d.Holder);

            // The compositor with its star row, and the two buttons of the dome.
            var c = W.Obj("DragonCompositor", t);
            // There are six stars, one per Six type; the tests expect one star lit per loaded
            // part.
            d.Stars = Enumerable.Range(0, 6).Select(i => W.Obj("Star" + i, c.transform)).ToArray();
            var stars = W.Add<ColorDragonCompositorStars>(W.Obj("Stars", c.transform), "m_Stars",
                d.Stars.Select(s => W.Add<ColorDragonCompositorStar>(s, "m_OnOffGameObject", W.Obj("On", s.transform))).ToArray());
            // m_InitialType Body sets the part type the compositor starts on.
            d.Compositor = W.Add<DragonCompositor>(c, "m_Zoom", 2f, "m_CircleRadius", 0.5f, "m_CompositionDestination", W.Obj("Destination", house).transform,
                "m_DragonComposition", d.Composition, "m_InitialType", DragonViewType.Body, "m_Stars", stars);
            var point = W.Obj("CameraPoint", house);
            var compose = W.Obj("ComposeButton", house);
            // The compose button sits at (4, 3) and the back button at (12, 3), each with a
            // one-unit Click body, so W.Tap on their positions hits them.
            compose.transform.position = new Vector3(4, 3, -1);
            d.Compose = W.Add<DragonComposeButton>(compose, "m_DragonHolder", d.Holder,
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
            // Called once the whole scene is built, so that every component's unset serialized
            // fields are empty rather than null.
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());
        // The lock has read the account; the account is global, so it goes back to unpaid for whatever runs next.
        Account(false);
        // Parts are snapped in Six order; a smaller `loaded` drops types from the end of that
        // list.
        foreach (var type in Six.Take(loaded))
            d.Slots[type].FastSnap(ObjectInstanceCreator.StaticCreateObject(parts[type]).GetComponent<Snapper>());
        // The world loader's last pass.
        foreach (var o in d.Root.GetComponentsInChildren<InteractableObject>()) o.PostLoad();
        EngineHost.Step();
        return d;
    }

    /// <summary>
    /// Counts the non-template parts sitting in the composition; it is 0 while the parts are built
    /// into the dragon.
    /// </summary>
    static int RealParts(Dome d) { return d.Composition.GetComponentsInChildren<DragonObjectType>().Count(o => !o.IsTemplatePart()); }

    [Fact]
    public void J20_ComposeButtonTakesTheDragonApart_BackButtonBuildsItAgain()
    {
        // Built with all six parts and a paid account, so the parts start assembled into the
        // dragon in the holder.
        var d = BuildDome();
        var dragon = d.Holder.GetAnySnappedSnapper();
        Assert.NotNull(dragon);
        // The assembled dragon is expected to carry six transforms named Part, one per loaded
        // type.
        Assert.Equal(6, dragon.GetComponentsInChildren<Transform>().Count(t => t.name == "Part"));
        Assert.Equal(0, RealParts(d));

        // Opening the compositor should take the dragon out of the holder and lay its six parts
        // into the composition slots.
        W.Tap(d.Compose.transform.position);
        EngineHost.Run(2f);
        Assert.True(d.Compositor.IsOpened());
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(6, RealParts(d));
        // The missing seventh type gets a template part.
        Assert.Equal(DragonViewType.Wings, Assert.Single(d.Composition.GetComponentsInChildren<DragonObjectType>(), o => o.IsTemplatePart()).GetObjectType());
        // With six parts loaded, all six stars have their On child active.
        Assert.All(d.Stars, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));

        // Going back is expected to reassemble the dragon, so no real parts remain in the
        // composition.
        W.Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.NotNull(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(0, RealParts(d));
        Assert.Empty(W.Errors);
    }

    /// <summary>
    /// Returns true only when every PhysicsPolygon under the composition is enabled; with no
    /// polygons at all, All returns true.
    /// </summary>
    static bool Shapes(Dome d) { return d.Composition.GetComponentsInChildren<PhysicsPolygon>().All(b => b.IsEnabled()); }

    [Fact]
    public void J20_UnpaidDomeStaysShut_PartialDragonKeepsItsPartsWithTheirBodiesBack()
    {
        // With paid false the area stays locked, so tapping compose leaves the compositor shut and
        // the dragon in its holder.
        var locked = BuildDome(paid: false);
        W.Tap(locked.Compose.transform.position);
        EngineHost.Run(1f);
        Assert.False(locked.Compositor.IsOpened());
        Assert.NotNull(locked.Holder.GetAnySnappedSnapper());

        // Five parts make no dragon: they stay in the dome, five stars, the glass shown; after building the parts'
        // own bodies are back on as after loading.
        var d = BuildDome(loaded: 5);
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.True(Shapes(d));
        W.Tap(d.Compose.transform.position);
        EngineHost.Run(2f);
        Assert.True(d.Compositor.IsOpened());
        // Five loaded parts (Neck missing) light the first five stars, and the sixth stays off.
        Assert.Equal(new[] { true, true, true, true, true, false }, d.Stars.Select(s => s.transform.GetChild(0).gameObject.activeSelf));
        // While the compositor is open, at least one body under the composition is disabled.
        Assert.False(Shapes(d));
        W.Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.Null(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(5, RealParts(d));
        Assert.True(Shapes(d));

        // A head snapped where a concurrent slot's body carries a part: the body lets go and the head takes the slot.
        W.Tap(d.Compose.transform.position);
        EngineHost.Run(2f);
        // The compositor is reopened so that a part sits in the Body slot to hang a hook on.
        var body = d.Slots[DragonViewType.Body].GetAnySnappedSnapper();
        var hook = W.Obj("Hook", body.transform);
        // This holder is added after the scene's Serialized pass, so its array fields would stay
        // null; the test passes empty arrays itself and names Pivot as the snap child.
        var hookHolder = W.Add<CompositorSnapperHolder>(hook, "m_SnapTransforms", new List<Transform> { hook.transform }, "m_SnapTransformName", "Pivot",
            "m_Marker", W.Get<CompositorConnectionMarker>(d.Slots[DragonViewType.Body], "m_Marker"),
            "m_ShowOnSnap", new Transform[0], "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
        // Both parts are instances of the templates registered with the house manager through
        // m_ColorDragonParts.
        var wings = ObjectInstanceCreator.StaticCreateObject(DragonHouseManager.Instance.GetColorDragonTemplate(DragonViewType.Wings));
        var head = ObjectInstanceCreator.StaticCreateObject(DragonHouseManager.Instance.GetColorDragonTemplate(DragonViewType.Head));
        // Both template instances are tied to the open compositor before they are snapped.
        foreach (var part in new[] { wings, head }) part.GetComponent<CompositorObjectBehaviourModel>().SetCompositor(d.Compositor);
        // The wings go onto the hook on the body part, so the Body slot now carries a part that
        // carries another part.
        hookHolder.FastSnap(wings.GetComponent<Snapper>());
        // The Head slot names the Body slot as its concurrent holder, so snapping a head must
        // clear the Body slot.
        W.Set(d.Slots[DragonViewType.Head], "m_ConcurentSnapperHolders", new SnapperHolder[] { d.Slots[DragonViewType.Body] });
        d.Slots[DragonViewType.Head].Snap(head.GetComponent<Snapper>());
        Assert.Same(head.GetComponent<Snapper>(), d.Slots[DragonViewType.Head].GetAnySnappedSnapper());
        Assert.Null(d.Slots[DragonViewType.Body].GetAnySnappedSnapper());
        Assert.Empty(W.Errors);
    }

    /// <summary>
    /// Makes a child with a two-vertex mesh, white and orange (1, 0.5, 0), and a colour container
    /// whose type chooses the palette used to recolour it.
    /// </summary>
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
        // These locals are assigned inside the build lambda and read by the asserts after it.
        MeshFilter plain = null, shifted = null, window = null;
        DragonHouseComposeButton button = null;
        DragonHouseCompositor compositor = null;
        CompositorColor[] swatches = null;
        W.Build(root =>
        {
            // Empty prefab and template lists; only the house palettes of the managers are used
            // here.
            Managers(root.transform, new GameObject[0], new GameObject[0]);
            var house = W.Obj("House", W.Floors[0]);
            house.transform.position = new Vector3(-8, 2, 0);
            var comp = W.Obj("HouseComposition", house.transform);
            var body = W.Obj("Body", comp.transform);
            body.AddComponent<StaticObject>();
            W.Add<DragonHouseObjectType>(body, "m_Type", DragonHouseViewType.Body);
            // Body gets two meshes, one on the standard house palette and one on the randomizator
            // palette; Window gets one on the standard palette.
            plain = Painted("Paint", body.transform, CompositorObjectColorContainerType.HouseColor);
            shifted = Painted("Glow", body.transform, CompositorObjectColorContainerType.HouseRandomizator);
            var win = W.Obj("Window", comp.transform);
            win.AddComponent<StaticObject>();
            W.Add<DragonHouseObjectType>(win, "m_Type", DragonHouseViewType.Window);
            window = Painted("Pane", win.transform, CompositorObjectColorContainerType.HouseColor);
            var composition = comp.AddComponent<DragonHouseComposition>();

            var c = W.Obj("HouseCompositor", root.transform);
            // With m_InitialType Body the body is the active part when the editor opens, so a
            // swatch tap recolours only Paint and Glow.
            compositor = W.Add<DragonHouseCompositor>(c, "m_Zoom", 2f, "m_CircleRadius", 0.5f, "m_LeftCentrise", W.Obj("Left", c.transform).transform,
                "m_RightCentrise", W.Obj("Right", c.transform).transform, "m_CompositionDestination", W.Obj("Destination", house.transform).transform,
                "m_InitialType", DragonHouseViewType.Body);
            var palette = W.Obj("Palette", c.transform);
            var colorRoot = W.Add<CompositorColorRootBase>(palette, "m_Compositor", compositor);
            swatches = Enumerable.Range(0, 3).Select(i =>
            {
                var sw = W.Obj("Swatch" + i, palette.transform);
                // The swatches stand at x = -10, -8 and -6 on y = 1, so swatches[2] is tapped at
                // (-6, 1).
                sw.transform.position = new Vector3(-10 + 2 * i, 1, -1);
                W.Body(sw, "Click", PhysicsBodyType.Click, Vector2.one);
                // Each swatch carries its palette index i; all three use the HouseColor type.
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

        W.Tap(button.transform.position);
        EngineHost.Run(1f);
        Assert.True(compositor.IsOpened());
        // Swatch index 2 selects Grey(0.3) and Grey(0.6) with hue shift 0.25 from the Managers
        // palettes.
        W.Tap(swatches[2].transform.position);
        // The standard house colour multiplies the mesh colours; the randomizator palette shifts the hue first (0.25 here).
        Assert.Equal(Text(Grey(0.3f), new Color(0.3f, 0.15f, 0f, 1f)), Text(plain.mesh.colors));
        // The orange vertex has hue 1/12; adding 0.25 gives 1/3, which is pure green (0, 1, 0),
        // and scaling by 0.6 gives (0, 0.6, 0). The white vertex has no hue and becomes Grey(0.6).
        Assert.Equal(Text(Grey(0.6f), new Color(0f, 0.6f, 0f, 1f)), Text(shifted.mesh.colors));
        // Another part keeps its own colour (index 0); the house was moved onto the editor's destination.
        Assert.Equal(Text(Grey(0.1f), new Color(0.1f, 0.05f, 0f, 1f)), Text(window.mesh.colors));
        // The path is Pane, then Window, then HouseComposition, then Destination, so the whole
        // composition was reparented under the editor's destination.
        Assert.Equal("Destination", window.transform.parent.parent.parent.name);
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
        /// <summary>
        /// This is the name of the dragon's current behaviour model, such as "IdleGround" or
        /// "AutoFly".
        /// </summary>
        public string State { get { return Model.GetCurModelType(); } }
    }

    /// <summary>The game world with the dragon managers, the fire art that Resources holds, and any extra objects.</summary>
    static void DragonWorld(Action<Transform> extra = null)
    {
        W.Build(root =>
        {
            Managers(root.transform, new GameObject[0], new GameObject[0]);
            W.Obj("ColorDragonLogic", root.transform).AddComponent<ColorDragonLogic>();
            // Two fire prefabs, each a Flame with a LineRenderer child, are registered under
            // "DragonFires/Fire0" and "DragonFires/Fire1", the names the house manager lists in
            // m_FireNames.
            for (int i = 0; i < 2; i++)
            {
                var fire = EngineHost.CreatePrefab("Fire" + i);
                W.Obj("Line", W.Obj("Flame", fire.transform).AddComponent<ColorDragonFireBase>().transform).AddComponent<LineRenderer>();
                Serialized(fire);
                Resources.Register("DragonFires/Fire" + i, fire);
            }
            // The optional extra callback adds test-specific objects before the final Serialized
            // pass, so those objects' fields are filled too.
            extra?.Invoke(root.transform);
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());
    }

    /// <summary>A composed dragon standing at `at`, rebuilt from (empty) save data as the world loader does, so its
    /// post-creation setup runs: body on the ground (2 high), head at the front top, hands, fire with its folder.</summary>
    static Dragon ColorDragonAt(Vector3 at)
    {
        var go = new GameObject("ColorDragon");
        // The object stays inactive until every component, field and the Serialized pass are in
        // place, and is switched on only afterwards.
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
        // The Click and SnapBody boxes are 2 by 2 with a (0, 1) offset; a dragon at (0, 1) is
        // grabbed at (0, 2) in the tests.
        W.Body(go, "Click", PhysicsBodyType.Click, new Vector2(2, 2), new Vector2(0, 1));
        W.Body(go, "SnapBody", PhysicsBodyType.Snapper, new Vector2(2, 2), new Vector2(0, 1));
        var model = W.Obj("Model", W.Obj("Scaler", go.transform).transform).transform;
        W.Obj("SHTransSit", model);
        d.Flip = W.Add<ColorDragonFlipDragger>(go, "m_CompositionTransform", model, "m_Model", model);
        var fire = W.Obj("Fire", model);
        // The fire sits at the front top of the model, and the head is placed in front of and
        // above it.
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
        // Runs while the object is still inactive, so the empty collections exist before
        // activation.
        Serialized(go);
        go.SetActive(true);
        // Every array in the save data is empty, so the dragon is restored with no parts, paths or
        // colours.
        go.GetComponent<ColorDragonCharacter>().ApplyState(new ColorDragonMicroSaveData { Ids = new string[0], Paths = new string[0],
            DisplacementName = new string[0], Colors = new ColorCompositionMicroSaaveData { Type = new int[0], Index = new int[0] } });
        // The dragon starts in IdleGround, the state the J21 tests first compare against.
        d.Model.ApplyState(new BehaviourModelBaseMicroSaveData { Model = "IdleGround" });
        EngineHost.Step();
        return d;
    }

    [Fact]
    public void J21_DraggedDragonFliesWhenDroppedInTheAir_LandsWhenDroppedOnTheGround()
    {
        DragonWorld();
        var d = ColorDragonAt(new Vector3(0, 1, 0));
        // This drag grabs the dragon at its click body and drops it high at (4, 6); the test then
        // expects it flying and listed among the auto-flying dragons.
        W.Drag(new Vector3(0, 2), new Vector3(4, 6));
        EngineHost.Run(2f);
        Assert.Equal("IdleGroundFly", d.State);
        Assert.Contains(d.Model, ColorDragonLogic.Instance.GetAutoFlyDragons());
        Assert.True(d.Go.transform.position.y > 3f, "it hovers in the air");

        var p = d.Go.transform.position;
        // It is grabbed one unit above its current position and dropped near the ground, and is
        // expected back at y = 1, its standing height.
        W.Drag(p + Vector3.up, new Vector3(-3, 1.4f));
        EngineHost.Run(2f);
        Assert.Equal("IdleGround", d.State);
        Assert.Contains(d.Model, ColorDragonLogic.Instance.GetStanding());
        Assert.DoesNotContain(d.Model, ColorDragonLogic.Instance.GetAutoFlyDragons());
        Assert.Equal(1f, d.Go.transform.position.y, 0.05f);
        Assert.Empty(W.Errors);
    }

    /// <summary>
    /// Adds an Animation holding the 1-second DShop_BellRing clip, with automatic play off.
    /// </summary>
    static Animation Bell(GameObject go)
    {
        var a = go.AddComponent<Animation>();
        a.playAutomatically = false;
        a.AddClip(new AnimationClip("DShop_BellRing", 1f), "DShop_BellRing");
        return a;
    }

    /// <summary>
    /// Makes a clickable caller object at `at` with a one-unit Click body and the given field pairs
    /// for T.
    /// </summary>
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
            // The bell sends dragons around the FlyCentre at (0, 6) with radius 4.
            bell = Caller<DShopBell>(W.Floors[0], "DShopBell", new Vector3(6, 3, -1), "m_FlyCenterTransform", centre, "m_CenterRadius", 4f);
            W.Set(bell, "m_Animation", Bell(bell.gameObject));
        });
        var a = ColorDragonAt(new Vector3(-6, 1, 0));
        var b = ColorDragonAt(new Vector3(-2, 1, 0));
        // Dragon a is lifted from its click point into the air first, so the bell call finds one
        // dragon flying and one standing.
        W.Drag(new Vector3(-6, 2), new Vector3(-5, 6));
        EngineHost.Run(1f);
        Assert.Equal("IdleGroundFly", a.State);

        W.Tap(bell.transform.position);
        // Right after the tap, a is not yet in AutoFly; after one more second both dragons are.
        Assert.NotEqual("AutoFly", a.State);
        EngineHost.Run(1f);
        Assert.Equal("AutoFly", a.State);
        Assert.Equal("AutoFly", b.State);
        // Twelve seconds give both dragons time to reach the ring.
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
            // The holder data lists ColorDragon, the name ColorDragonAt gives its dragons.
            holderData.m_SnapNames.Add("ColorDragon");
            house = W.Add<DragonLeftRightSnapperHolder>(h, "m_SnapTransforms", new List<Transform> { W.Obj("Spot", h.transform).transform },
                "m_ParameterObject", holderData);
            houseBell = Caller<ColorDragonSnapperHolderCall>(W.Floors[0], "HouseBell", new Vector3(6, 3, -1), "m_SnapperHolder", house,
                "m_Graphics", W.Obj("BellGraphics", h.transform).transform);
            W.Set(houseBell, "m_Animation", Bell(houseBell.gameObject));
            // A 0.2 by 0.2 stand place at (-8, 1) is the single landing spot the stand call can
            // use.
            var place = W.Body(W.Obj("StandPlace", W.Floors[0]), "Place", PhysicsBodyType.Others, new Vector2(0.2f, 0.2f));
            place.transform.position = new Vector3(-8, 1, 0);
            // The theory's direction drives the flip: Right is expected to land the dragon
            // flipped, Any not.
            stand = Caller<PandoraGongStandCall>(W.Floors[0], "GateStand", new Vector3(-6, 3, -1), "m_StandPlaces", new PhysicsBody[] { place },
                "m_Direction", direction);
        });
        // The world loader's last pass shows the house bell.
        houseBell.PostLoad();
        var a = ColorDragonAt(new Vector3(-2, 1, 0));

        W.Tap(houseBell.transform.position);
        // The house bell switches the dragon into DirectHouses at once; twenty seconds later it
        // should be snapped into the house.
        Assert.Equal("DirectHouses", a.State);
        EngineHost.Run(20f);
        Assert.Same(a.Go.GetComponent<Snapper>(), house.GetAnySnappedSnapper());
        Assert.Contains(a.Model, ColorDragonLogic.Instance.GetSnapped());

        W.Tap(stand.transform.position);
        Assert.Equal("DirectGates", a.State);
        // The stand call is expected to take the dragon out of the house at once, in DirectGates.
        Assert.Null(house.GetAnySnappedSnapper());
        EngineHost.Run(20f);
        Assert.Equal("IdleGround", a.State);
        // It lands within 0.3 of the stand place's x of -8.
        Assert.Equal(-8f, a.Go.transform.position.x, 0.3f);
        Assert.Equal(flipped, a.Flip.GetFlip());
        Assert.Empty(W.Errors);
    }

    /// <summary>Whether the dragon's flame is showing (its line is drawn while the flame's alpha is up).</summary>
    static bool Burns(Dragon d) { return d.Fire.GetComponentsInChildren<LineRenderer>().Any(l => l.enabled); }

    /// <summary>
    /// Holds touch 0 stationary at the screen point of `world` while EngineHost runs for the given
    /// seconds.
    /// </summary>
    static void Hold(Vector3 world, float seconds)
    {
        Input.SetTouch(0, W.Screen(world), TouchPhase.Stationary);
        EngineHost.Run(seconds);
    }

    [Fact]
    public void J21_HeldHeadBreathesFireUntilTheFuelRunsOut_ThenTheEndlessFireRelights()
    {
        DragonWorld();
        var d = ColorDragonAt(new Vector3(0, 1, 0));
        // Saved fuel of type 1 with 3 seconds left.
        d.Fire.ApplyState(new ColorDragonFireMicroSaveData { Index = 1, Time = 3f });
        EngineHost.Step();
        var head = d.Head.transform.position;
        Assert.False(Burns(d));

        // The Began touch on the head starts the hold; Hold then keeps the touch stationary.
        Input.SetTouch(0, W.Screen(head), TouchPhase.Began);
        EngineHost.Step();
        Hold(head, 1f);
        Assert.True(Burns(d));
        Assert.False(d.Model.IsMoreActiveOnAuto());
        // After one second of holding, 3 - 1 = 2 seconds of fuel remain.
        Assert.Equal(2f, d.Fire.GetFireTime(), 0.1f);
        // Another 2.5 seconds passes the 2 seconds left, so the fuel is used up during this hold.
        Hold(head, 2.5f);
        // Out of fuel: back to the endless type 0, the flame out for two seconds, then lit again while held.
        Assert.Equal(0, d.Fire.GetFireIndex());
        Assert.False(Burns(d));
        Hold(head, 2f);
        Assert.True(Burns(d));
        Input.SetTouch(0, W.Screen(head), TouchPhase.Ended);
        EngineHost.Run(1f);
        Assert.False(Burns(d));
        // With the touch ended, the test expects the model to report it is more active on auto,
        // and the endless fuel reports float.MaxValue as its time.
        Assert.True(d.Model.IsMoreActiveOnAuto());
        Assert.Equal(float.MaxValue, d.Fire.GetFireTime());
        Assert.Equal("IdleGround", d.State);
        Assert.Empty(W.Errors);
    }

    [Fact]
    public void J21_DragonDroppedAtTheOilStationIsFilledWithItsFuel()
    {
        OilStationSnapperHolder station = null;
        DragonWorld(t =>
        {
            var go = W.Obj("OilStation", W.Floors[0]);
            go.transform.position = new Vector3(8, 1, 0);
            go.AddComponent<StaticObject>();
            // FuelDrop is the stream's entity prefab at speed 2; the station's stream produces
            // these and the test expects none left once filling ends.
            var entity = EngineHost.CreatePrefab("FuelDrop");
            W.Add<HermiteSpriteStreamEntity>(entity, "m_Speed", 2f);
            Serialized(entity);
            var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
            data.m_SnapNames.Add("ColorDragon");
            station = W.Add<OilStationSnapperHolder>(go, "m_SnapTransforms", new List<Transform> { W.Obj("Spot", go.transform).transform },
                "m_ParameterObject", data, "m_StreamTransforms", new[] { W.Obj("Tap0", go.transform).transform, W.Obj("Tap1", go.transform).transform },
                "m_OutStreamTransform", W.Obj("Out", go.transform).transform, "m_Hint", W.Obj("OilHint", go.transform).AddComponent<StaticHint>());
            // The stream's m_FireIndex of 1 is the fuel type the dragon is expected to receive.
            var stream = W.Add<HermiteSpriteStream>(W.Obj("Stream", go.transform), "m_ObjectsSources", new[] { entity }, "m_Holder", station, "m_FireIndex", 1);
            W.Set(station, "m_Streams", new[] { stream });
            // The station's 3 by 3 SnapperHolder body is offset (0, 1); the dragon is dropped at
            // (8, 1.6), inside it.
            W.Body(go, "Holder", PhysicsBodyType.SnapperHolder, new Vector2(3, 3), new Vector2(0, 1));
        });
        var d = ColorDragonAt(new Vector3(0, 1, 0));
        Assert.Equal(0, d.Fire.GetFireIndex());

        W.Drag(new Vector3(0, 2), new Vector3(8, 1.6f));
        EngineHost.Run(1f);
        Assert.Same(d.Go.GetComponent<Snapper>(), station.GetAnySnappedSnapper());
        Assert.Equal(1, d.Fire.GetFireIndex());
        // Straight after snapping, the fuel has switched to index 1 but is still filling, so its
        // time is below 29.
        Assert.InRange(d.Fire.GetFireTime(), 0f, 29f);
        EngineHost.Run(10f);
        // After ten more seconds the fuel is full at 30 seconds, with a fill proportion of 1.
        Assert.Equal(30f, d.Fire.GetFireTime());
        Assert.Equal(1f, d.Fire.GetProc());
        Assert.Empty(station.GetComponentsInChildren<HermiteSpriteStreamEntity>());
        Assert.Empty(W.Errors);
    }

    [Fact]
    public void J21_DragonCarriesAnItemInItsHands_KeepingThemUprightWhenItTurns()
    {
        DragonWorld();
        var d = ColorDragonAt(new Vector3(0, 1, 0));
        // The hands get their SnapperHolder body and accept Apple after the dragon is built, since
        // ColorDragonAt gives them neither.
        W.Body(d.Hands.gameObject, "HandsBody", PhysicsBodyType.SnapperHolder, Vector2.one);
        d.Hands.Parameters().m_SnapNames.Add("Apple");
        var apple = W.Item("Apple", new Vector3(-6, 1, 0));
        W.Add<Snapper>(apple, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        // The apple gets a Snapper, a drawn height and its own Snapper body, so it can be dragged
        // and snapped.
        W.Add<ObjectBottom>(apple, "m_DrawnHeight", 0.5f);
        W.Body(apple, "SnapBody", PhysicsBodyType.Snapper, Vector2.one);
        EngineHost.Step();

        // Dropping the apple on the hands' position is expected to parent it to the hands.
        W.Drag(new Vector3(-6, 1.5f), d.Hands.transform.position);
        EngineHost.Run(1f);
        Assert.Same(d.Hands.transform, apple.transform.parent);

        // A quick drag to the right turns the dragon round; the hands stay upright and turn with it.
        W.Drag(new Vector3(0, 1.5f), new Vector3(6, 1.5f), frames: 6);
        EngineHost.Run(1f);
        Assert.True(d.Flip.GetFlip());
        // Flipped, the hands face 180 degrees about y but keep z at 0, so the apple is still
        // upright and held.
        Assert.Equal(180f, d.Hands.transform.eulerAngles.y, 0.5f);
        Assert.Equal(0f, d.Hands.transform.eulerAngles.z, 0.5f);
        Assert.Same(d.Hands.transform, apple.transform.parent);
        Assert.Empty(W.Errors);
    }

    // ---- J22: the snake dragon of the island ----
    class Snake
    {
        public GameObject Go;
        public SnakeDragonDynamicBehaviour Behaviour;
        public SnakeDragonLogic Logic;
        public Transform Dragging, Center, Snapped;
        public ParticleSystem NeckFire, QuakeParticles;
        public LineRenderer Line;
        public Transform[] LinePoints;
        public string State { get { return Behaviour.GetCurModelType(); } }
    }

    static AnimationClip Clip(string name, float length, params (float time, string key)[] keys)
    {
        var c = new AnimationClip(name, length);
        // Each key becomes an animation event calling AnimationKeyFrame with the key as its string
        // parameter, at the given time in the clip.
        foreach (var k in keys) c.AddEvent(new AnimationEvent { time = k.time, functionName = "AnimationKeyFrame", stringParameter = k.key });
        return c;
    }

    /// <summary>The island's snake dragon at (6, 1): its head (a Click body) hangs on a neck drawn by a line through five
    /// points, moved within 3 of the centre; the animation list holds its clips with their key frames. Objects idling on
    /// floor 0 count as on its island.</summary>
    static Snake SnakeIsland()
    {
        var k = new Snake();
        W.Build(root =>
        {
            Managers(root.transform, new GameObject[0], new GameObject[0]);
            W.Dynamic[0].gameObject.AddComponent<SnakeDragonMarker>();
            var go = k.Go = W.Obj("SnakeDragon", W.Floors[0]);
            go.transform.position = new Vector3(6, 1, 0);
            go.AddComponent<StaticObject>();
            var t = go.transform;
            k.Center = W.Obj("Center", t).transform;
            k.Center.localPosition = new Vector3(0, 3, 0);
            k.Dragging = W.Obj("Dragging", t).transform;
            k.Dragging.localPosition = new Vector3(0, 4, 0);
            var neck = W.Obj("Neck", t);
            // The neck's movement range is (3, 3).
            var neckPosition = W.Add<SnakeDragonNeckPosition>(neck, "m_Range", new Vector2(3, 3), "m_Animator", neck.AddComponent<Animator>(),
                "m_HeadBackTransform", W.Obj("HeadBack", t).transform, "m_RotatorTransform", W.Obj("Rotator", t).transform,
                "m_PassTransform", W.Obj("Pass", t).transform);
            k.NeckFire = W.Obj("NeckFire", t).AddComponent<ParticleSystem>();
            W.Add<SnakeDragonNeckCenter>(go, "m_AnimationTarget", W.Obj("AnimationTarget", t).transform, "m_DragTarget", k.Dragging,
                "m_NeckPosition", neckPosition, "m_Fire", k.NeckFire, "m_MouthTransform", W.Obj("Mouth", t).transform);
            var animation = go.AddComponent<Animation>();
            animation.playAutomatically = false;
            // The clip lengths and key times set the timing the J22 tests read: Quake at 0.8 of
            // 1.5 s, Fire at 1, NoFire at 2 and FireDestroy at 2.2 of 3 s, while Prison, SmallTree
            // and Lair carry no keys.
            foreach (var c in new[] { Clip("Idle1", 2f), Clip("EarthQuake1", 1.5f, (0.8f, "Quake")), Clip("Screem1", 2f, (1f, "Screem")),
                Clip("Fire", 3f, (1f, "Fire"), (2f, "NoFire"), (2.2f, "FireDestroy")), Clip("Prison", 3f), Clip("SmallTree", 3f), Clip("Lair", 3f) })
                W.Add<OptiAnimationListClip>(go, "m_ClipName", c.name, "m_Clip", c);
            var list = W.Add<OptiAnimationListController>(go, "m_Animation", animation);
            // m_MaxDistance 3 around m_CenterTransform bounds the dragged head; the Parentize
            // child of Dragging is where fetched objects are parented.
            k.Behaviour = W.Add<SnakeDragonDynamicBehaviour>(go, "m_DraggingTransform", k.Dragging, "m_ParentizeTransform", W.Obj("Parentize", k.Dragging).transform,
                "m_ProcessingTransform", W.Obj("Processing", t).transform, "m_ParentizeSnapPositionTransform", W.Obj("ParentizeSnap", t).transform,
                "m_CenterTransform", k.Center, "m_MaxDistance", 3f, "m_Animation", list);
            k.Snapped = W.Obj("Snapped", t).transform;
            k.QuakeParticles = W.Obj("QuakeParticles", t).AddComponent<ParticleSystem>();
            k.Logic = W.Add<SnakeDragonLogic>(go, "m_QuakeParticles", k.QuakeParticles,
                "m_FireParticles", new[] { W.Obj("FireParticles", t).AddComponent<ParticleSystem>() }, "m_SnappedTransform", k.Snapped, "m_Behaviour", k.Behaviour);
            // The head's Click body is at local (0, 4, -1), the same x and y as Dragging, so
            // dragging from Dragging's position grabs the head.
            var head = W.Body(go, "Head", PhysicsBodyType.Click, Vector2.one);
            head.transform.localPosition = new Vector3(0, 4, -1);
            k.LinePoints = Enumerable.Range(0, 5).Select(i => W.Obj("NeckPoint" + i, t).transform).ToArray();
            // The five neck points sit at local (0, 0), (0.5, 1), (1, 2), (1.5, 3) and (2, 4).
            for (int i = 0; i < 5; i++) k.LinePoints[i].localPosition = new Vector3(i * 0.5f, i, 0);
            var line = W.Obj("NeckLine", t);
            k.Line = line.AddComponent<LineRenderer>();
            // With 4 Hermite samples per span and tension and bias 0, the line gets 9 positions (2
            // middle spans of 4 samples, plus the end), each with z offset by m_Zet -0.5.
            W.Add<SnakeDragonLine>(line, "m_Tension", 0f, "m_Bias", 0f, "m_HermitePointsCount", 4, "m_Transforms", k.LinePoints, "m_Zet", -0.5f,
                "m_LineRenderer", k.Line, "m_Head", neckPosition);
            Serialized(root);
        });
        StateManager.Instance.SetState(new GameStateBase());
        return k;
    }

    /// <summary>The world loader's last pass, which starts the snake dragon.</summary>
    static void Load(Snake k)
    {
        foreach (var o in k.Go.GetComponentsInChildren<InteractableObject>()) o.PostLoad();
        EngineHost.Step();
    }

    [Fact]
    public void J22_PlayerDragsTheHeadWithinItsReach_BreathingFire_ThenTheDragonGoesOnByItself()
    {
        var k = SnakeIsland();
        // The seed fixes the dragon's first random choice; with seed 3 and nothing else on the
        // island, IdleGround is expected.
        UnityEngine.Random.InitState(3);
        Load(k);
        Assert.Equal("IdleGround", k.State);
        Assert.False(k.NeckFire.emission.enabled);
        // The neck line: 4 samples on each of the two middle spans plus the end, from the second point to the fourth, flat in z.
        Assert.Equal(9, k.Line.positionCount);
        // The drawn line starts at the second point and ends at the fourth; the end points serve
        // only as the curve's outer controls.
        Assert.Equal((Vector2)k.LinePoints[1].position, (Vector2)k.Line.GetPosition(0));
        Assert.Equal((Vector2)k.LinePoints[3].position, (Vector2)k.Line.GetPosition(8));
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(k.LinePoints[0].position.z - 0.5f, k.Line.GetPosition(i).z));

        var head = k.Dragging.position;
        // The drop point lies 10 left of the centre, well beyond the reach of 3, so the head must
        // be held at that limit.
        var far = k.Center.position + new Vector3(-10, 0, 0);
        // With lift false the touch stays down, so the dragon stays in InputDown with its neck
        // fire on.
        W.Drag(head, far, lift: false);
        Assert.Equal("InputDown", k.State);
        Assert.True(k.NeckFire.emission.enabled);
        // Held 3 from the centre, and raised 1.2.
        Assert.Equal(k.Center.position.x - 3f, k.Dragging.position.x, 0.05f);
        Assert.Equal(k.Center.position.y + 1.2f, k.Dragging.position.y, 0.05f);
        Input.SetTouch(0, W.Screen(far), TouchPhase.Ended);
        EngineHost.Run(0.5f);
        Assert.NotEqual("InputDown", k.State);
        Assert.False(k.NeckFire.emission.enabled);
        Assert.Empty(W.Errors);
    }

    /// <summary>An object idling on the island, as loaded (its idle model registers it with the island).</summary>
    static GameObject Idling(string name, Vector3 at)
    {
        var go = W.Item(name, at);
        // Switching the item's model to IdleGround is the registration step that makes it count as
        // on the island.
        go.GetComponent<BehaviourModelBase>().ApplyState(new BehaviourModelBaseMicroSaveData { Model = "IdleGround" });
        return go;
    }

    [Fact]
    public void J22_StuckObjectIsDroppedFirst_ThenACharacterSeatedOnTheIslandIsShakenOffByAQuake()
    {
        var k = SnakeIsland();
        var bench = Idling("Bench", new Vector3(-6, 1, 0));
        var seat = W.Obj("Seat", bench.transform).transform;
        var holder = W.Add<SnapperHolder>(W.Obj("SeatHolder", bench.transform), "m_SnapTransforms", new List<Transform> { seat },
            "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
        var kid = W.Item("Kid", new Vector3(-3, 1, 0));
        W.Add<Snapper>(kid, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        W.Add<CharacterBase>(kid, "m_ParameterObject", ScriptableObject.CreateInstance<DataCharacterBase>());
        // FastSnap seats the kid on the bench's seat, which the next assert confirms through the
        // kid's parent.
        holder.FastSnap(kid.GetComponent<Snapper>());
        // The apple begins parented to the dragon's snapped point, the stuck object the dragon
        // lets go of first.
        var apple = W.Item("Apple", k.Snapped.position, k.Snapped);
        Assert.Same(seat, kid.transform.parent);

        Load(k);
        // The stuck apple is let fall; with a character seated on the island, a quake is all that is left to do.
        Assert.Equal("PostDrag", W.Model(apple));
        Assert.Equal("EarthQuake", k.State);
        // One second passes the Quake key at 0.8 s: the quake particles are on and the kid is
        // unsnapped.
        EngineHost.Run(1f);
        Assert.Equal("IdleGround", W.Model(apple));
        Assert.NotSame(k.Snapped, apple.transform.parent);
        Assert.True(k.QuakeParticles.emission.enabled);
        Assert.Null(kid.GetComponent<Snapper>().GetSnapperHolder());
        // After two seconds the 1.5-second EarthQuake1 clip has ended, the particles are off and
        // the kid has left the seat.
        EngineHost.Run(1f);
        Assert.NotSame(seat, kid.transform.parent);
        Assert.False(k.QuakeParticles.emission.enabled);
        Assert.NotEqual("EarthQuake", k.State);
        Assert.Empty(W.Errors);
    }

    [Fact]
    public void J22_PrisonCharacterIsFetchedByTheHead_ShutAway_AndLetGo()
    {
        var k = SnakeIsland();
        var kid = W.Item("Kid", new Vector3(2, 1, 0));
        W.Add<CharacterBase>(kid, "m_ParameterObject", ScriptableObject.CreateInstance<DataCharacterBase>());
        W.Add<ObjectBottom>(kid, "m_DrawnHeight", 1f);
        // The prison marker and the IdleGround model make the kid an object the dragon can shut
        // away.
        kid.AddComponent<SnakeDragonPrisonMarker>();
        kid.GetComponent<BehaviourModelBase>().ApplyState(new BehaviourModelBaseMicroSaveData { Model = "IdleGround" });
        // With seed 3 and the prison marker present, the test expects the Prison action.
        UnityEngine.Random.InitState(3);
        Load(k);
        Assert.Equal("Prison", k.State);

        EngineHost.Run(2f);
        // Two seconds into the 3-second Prison clip, the kid hangs on the Parentize transform.
        Assert.Same(k.Behaviour.GetParentizeTransform(), kid.transform.parent);
        Assert.Equal("Prison", k.State);
        EngineHost.Run(3f);
        // Let go with PostDrag, and not fetched again at once: the next choice skips the object just handled.
        Assert.NotSame(k.Behaviour.GetParentizeTransform(), kid.transform.parent);
        Assert.Equal("IdleGround", W.Model(kid));
        Assert.NotEqual("Prison", k.State);
        Assert.Empty(W.Errors);
    }

    [Fact]
    public void J22_FireBreathBurnsHalfOfWhatCanBurnOnTheIsland()
    {
        var k = SnakeIsland();
        var boxes = Enumerable.Range(0, 3).Select(i =>
        {
            // The three crates stand at x = -8, -6 and -4 as idling island objects.
            var b = Idling("Crate" + i, new Vector3(-8 + 2 * i, 1, 0));
            // m_CanRecycle is set on each crate; the test name counts these as what can burn.
            W.Set(b.GetComponent<DynamicObject>(), "m_CanRecycle", true);
            return b;
        }).ToArray();
        // With seed 10 the first action is expected to be Fire.
        UnityEngine.Random.InitState(10);
        Load(k);
        Assert.Equal("Fire", k.State);
        // At 1.2 s the 3-second Fire clip has passed its Fire key at 1 s, so the neck fire is on
        // and another fire cannot start.
        EngineHost.Run(1.2f);
        Assert.True(k.NeckFire.emission.enabled);
        Assert.False(k.Logic.CanDoFire());
        // At 2.3 s it has passed NoFire at 2 s and FireDestroy at 2.2 s, so the flame is off and
        // one of the three crates is shrinking away.
        EngineHost.Run(1.1f);
        Assert.False(k.NeckFire.emission.enabled);
        Assert.Equal(1, boxes.Count(b => W.Model(b) == "ShrinkDestroy"));
        EngineHost.Run(2f);
        // Two seconds later the burnt crate is destroyed, so two crates remain.
        Assert.Equal(2, boxes.Count(b => b != null));
        Assert.Empty(W.Errors);
    }
}
