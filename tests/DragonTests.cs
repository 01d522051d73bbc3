// Jobs J20 (dragon compositor), J21 (colour dragons) and J22 (snake dragon), on the game-world scene of InputTests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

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
        World.Obj("Pivot", go.transform);
        World.Add<DragonObjectType>(go, "m_Type", type, "m_TemplatePart", template);
        World.Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        go.AddComponent<DragonCompositorObjectBehaviourModel>();
        World.Add<CompositorSnapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        go.AddComponent<ColorDragonPart>();
        return go;
    }

    static Color Grey(float v) { return new Color(v, v, v, 1f); }

    static Dome BuildDome(bool loadParts = true)
    {
        var d = new Dome();
        var parts = Six.Concat(new[] { DragonViewType.Wings }).ToDictionary(t => t, t => Part(t, false));
        var templates = Six.Concat(new[] { DragonViewType.Wings }).Select(t => Part(t, true)).ToArray();
        // The built dragon: a model with one hook per part slot of the composition, as the save paths name them.
        var dragon = EngineHost.CreatePrefab("ColorDragon");
        var model = World.Obj("Model", World.Obj("Scaler", dragon.transform).transform);
        foreach (var t in parts.Keys) World.Obj("H" + t, model.transform);
        World.Add<DynamicObject>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        dragon.AddComponent<ColorDragonBehaviourModel>();
        World.Add<Snapper>(dragon, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        dragon.AddComponent<ColorDragonCharacter>();

        World.Build(root =>
        {
            var t = root.transform;
            World.Add<GlobalPrecacheManager>(World.Obj("GlobalPrecache", t), "m_DynamicObjects", new GameObject[0]);
            World.Add<ProjectPrecacheManager>(World.Obj("ProjectPrecache", t), "m_DynamicObjects",
                parts.Values.Concat(templates).Concat(new[] { dragon }).ToArray());
            World.Obj("PrefabsManager", t).AddComponent<PrefabsManager>();
            World.Obj("StateManager", t).AddComponent<StateManager>();
            World.Add<DragonHouseManager>(World.Obj("DragonHouseManager", t),
                "m_MainColor", new[] { Grey(0.1f), Grey(0.2f), Grey(0.3f) }, "m_RandomizatorColor", new[] { Grey(0.4f), Grey(0.5f), Grey(0.6f) },
                "m_Hue", new[] { 0f, 0.5f, 0.25f }, "m_DragonColor", new[] { Color.red, Color.green, Color.blue, Color.yellow },
                "m_DragonColorAlternate", new[] { Color.cyan, Color.cyan, Color.cyan, Color.cyan },
                "m_DragonColorAlternate2", new[] { Color.magenta, Color.magenta, Color.magenta, Color.magenta },
                "m_FireNames", new[] { "Fire0" }, "m_ColorDragonParts", templates);

            d.Root = World.Obj("DragonHouse", World.Floors[0]);
            var house = d.Root.transform;
            house.position = new Vector3(8, 2, 0);
            // The composition: a static object whose part holders take one part each on their own transform.
            var comp = World.Obj("DragonComposition", house);
            comp.SetActive(false);
            comp.AddComponent<StaticObject>();
            var marker = World.Add<CompositorConnectionMarker>(World.Obj("Marker", house), "m_SpriteRenderer", World.Obj("MarkerSprite", house).AddComponent<SpriteRenderer>());
            foreach (var type in parts.Keys)
            {
                var h = World.Obj("H" + type, comp.transform);
                d.Slots[type] = World.Add<CompositorSnapperHolder>(h, "m_SnapTransforms", new List<Transform> { h.transform }, "m_SnapTransformName", "Pivot",
                    "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_Marker", marker, "m_ShowOnSnap", new Transform[0],
                    "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            }
            var anim = World.Obj("DomeAnimation", house);
            var animation = anim.AddComponent<Animation>();
            animation.clip = new AnimationClip("Dome", 1f);
            var opti = World.Add<OptiTwoStateAnimationController>(anim, "m_Animation", animation);
            var domePhysics = World.Obj("DomePhysics", house);
            World.Body(domePhysics, "Glass", PhysicsBodyType.Static, new Vector2(4, 4));
            var dome = World.Add<DragonDome>(World.Obj("Dome", house), "m_DomePhysics", domePhysics.transform, "m_DomeGraphics", World.Obj("Glass", house).transform);
            var hint = World.Obj("Hint", house).AddComponent<StaticHint>();
            var holder = World.Obj("DragonHolder", house);
            d.Composition = World.Add<DragonComposition>(comp, "m_Animation", opti, "m_Dome", dome, "m_Hint", hint);
            d.Holder = World.Add<DragonCompositionSH>(holder, "m_SnapTransforms", new List<Transform> { World.Obj("Spot", holder.transform).transform },
                "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_Composition", d.Composition,
                "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapperHolder>());
            World.Set(d.Composition, "m_Holder", d.Holder);

            // The compositor with its star row, and the two buttons of the dome.
            var c = World.Obj("DragonCompositor", t);
            d.Stars = Enumerable.Range(0, 6).Select(i => World.Obj("Star" + i, c.transform)).ToArray();
            var stars = World.Add<ColorDragonCompositorStars>(World.Obj("Stars", c.transform), "m_Stars",
                d.Stars.Select(s => World.Add<ColorDragonCompositorStar>(s, "m_OnOffGameObject", World.Obj("On", s.transform))).ToArray());
            d.Compositor = World.Add<DragonCompositor>(c, "m_Zoom", 2f, "m_CircleRadius", 0.5f, "m_CompositionDestination", World.Obj("Destination", house).transform,
                "m_DragonComposition", d.Composition, "m_InitialType", DragonViewType.Body, "m_Stars", stars, "m_InsideParticles", new ParticleSystem[0],
                "m_MaterialColorTransforms", new Transform[0]);
            var point = World.Obj("CameraPoint", house);
            var compose = World.Obj("ComposeButton", house);
            compose.transform.position = new Vector3(4, 3, -1);
            d.Compose = World.Add<DragonComposeButton>(compose, "m_DragonHolder", d.Holder, "m_InsideParticles", new ParticleSystem[0],
                "m_Composition", d.Composition, "m_Compositor", d.Compositor, "m_CameraPoint", point.transform);
            World.Body(compose, "Click", PhysicsBodyType.Click, Vector2.one);
            var back = World.Obj("BackButton", house);
            back.transform.position = new Vector3(12, 3, -1);
            d.Back = World.Add<CompositorBackButton>(back, "m_Compositor", d.Compositor);
            World.Body(back, "Click", PhysicsBodyType.Click, Vector2.one);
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
        Input.SetTouch(0, World.Screen(world), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, World.Screen(world), TouchPhase.Ended);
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
        Assert.All(d.Stars, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));

        Tap(d.Back.transform.position);
        EngineHost.Run(2f);
        Assert.False(d.Compositor.IsOpened());
        Assert.NotNull(d.Holder.GetAnySnappedSnapper());
        Assert.Equal(0, RealParts(d));
        Assert.Empty(World.Errors);
    }
}
