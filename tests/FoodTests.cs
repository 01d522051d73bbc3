// Jobs J18 (food and drink) and J19 (magic potion), in the level world of CareWorld (CareTests.cs).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FoodTests
{
    static DataLiquidContainer Kind(LiquidContainerType type, float max, LiquidContainerType[] giveTo, LiquidContainerType[] takeFrom) =>
        CareWorld.Asset<DataLiquidContainer>("m_MaxValue", max, "m_ContainerType", type, "m_RotateToTarget", true,
            "m_CanGiveTo", new List<LiquidContainerType>(giveTo), "m_CanTakeFrom", new List<LiquidContainerType>(takeFrom));

    static readonly LiquidContainerType[] None = new LiquidContainerType[0];

    /// <summary>A liquid container component of type T on go, with its DynamicInteraction body, centre and rotator.</summary>
    static T Container<T>(GameObject go, DataLiquidContainer kind, float radius = 0.5f, params object[] fields) where T : LiquidContainer
    {
        var body = CareWorld.Body(go, PhysicsBodyType.DynamicInteraction, radius, "Liquid");
        var all = new List<object> { "m_ParameterObject", kind, "m_PhysicsBody", body, "m_CenterTransform", go.transform,
            "m_RotatorTransform", CareWorld.Obj("Rotator", go.transform).transform };
        all.AddRange(fields);
        return CareWorld.Add<T>(go, all.ToArray());
    }

    static LiquidContainer Jug(Vector3 at) => Container<LiquidContainer>(CareWorld.Item("Jug", at),
        Kind(LiquidContainerType.FoodBigContainer, 1f, new[] { LiquidContainerType.FoodSmallContainer }, new[] { LiquidContainerType.FoodSourceContainer }));

    static LiquidContainer Glass(Vector3 at) => Container<LiquidContainer>(CareWorld.Item("Glass", at),
        Kind(LiquidContainerType.FoodSmallContainer, 1f, new[] { LiquidContainerType.Mouth }, new[] { LiquidContainerType.FoodBigContainer, LiquidContainerType.FoodSourceContainer }));

    [Fact]
    public void J18_AJugHeldOverAGlass_PoursIntoItAndMixesTheColours()
    {
        LiquidContainer jug = null, glass = null;
        CareWorld.Build(() =>
        {
            jug = Jug(new Vector3(-4, 0.5f));
            glass = Glass(new Vector3(3, 0.5f));
        });
        jug.Fill(100, Color.red);
        glass.Fill(50, Color.blue);

        var over = glass.transform.position + new Vector3(-0.5f, 0.2f);
        CareWorld.Drag(jug.transform.position, over, release: false, hold: 50);
        Assert.InRange(glass.GetLiquidFillRate(), 51, 99);                                              // pouring after the wait
        Assert.Equal(-40f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);   // tilted towards the glass
        for (int i = 0; i < 60; i++) CareWorld.Touch(over, TouchPhase.Stationary);
        CareWorld.Touch(over, TouchPhase.Ended);
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Equal(100, glass.GetLiquidFillRate());
        Assert.Equal(50, jug.GetLiquidFillRate());
        var mix = glass.GetColor();
        Assert.True(mix.r > 0.3f && mix.b > 0.3f, "mixed " + mix);
        Assert.Equal(Color.red, jug.GetColor());
        Assert.Equal(0f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);
    }

    /// <summary>A character whose mouth drinks (MouthDrinker) and eats (MouthEater), at 1 unit above its feet.</summary>
    static Character Eater(Vector3 at)
    {
        var boy = CareWorld.Character("Boy", at);
        var drinker = CareWorld.Obj("Drinker", boy.transform, new Vector3(0, 1));
        Container<MouthDrinker>(drinker, Kind(LiquidContainerType.Mouth, 1f, None, new[] { LiquidContainerType.FoodSmallContainer }), 0.4f);
        var eater = CareWorld.Obj("Eater", boy.transform, new Vector3(0, 1));
        CareWorld.Body(eater, PhysicsBodyType.DynamicInteraction, 0.4f, "Near");
        CareWorld.Body(eater, PhysicsBodyType.StaticInteraction, 0.4f, "Bite");
        eater.AddComponent<MouthEater>();
        return boy;
    }

    static FoodParameters Food(string name, Vector3 at, Color color, params FoodMouthType[] eatenBy)
    {
        var go = CareWorld.Item(name, at, "Food");
        CareWorld.Body(go, PhysicsBodyType.DynamicInteraction, 0.3f, "Near");
        CareWorld.Body(go, PhysicsBodyType.StaticInteraction, 0.3f, "Bite");
        return CareWorld.Add<FoodParameters>(go, "m_TypeCanBeEaten", new List<FoodMouthType>(eatenBy), "m_Color", color);
    }

    [Fact]
    public void J18_AGlassHeldToAMouth_IsDrunk_WithADrinkingFaceThenASmile()
    {
        Character boy = null;
        LiquidContainer glass = null;
        CareWorld.Build(() =>
        {
            boy = Eater(new Vector3(3, 0));
            glass = Glass(new Vector3(-3, 0.5f));
        });
        glass.Fill(30, new Color(1, 0.5f, 0));
        var mouth = boy.transform.Find("Drinker").position + new Vector3(-0.4f, -0.6f);

        CareWorld.Drag(glass.transform.position, mouth, release: false, hold: 0);
        Assert.True(CareWorld.Saw(boy, "Drink", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        Assert.Equal(0, glass.GetLiquidFillRate());
        Assert.True(CareWorld.Saw(boy, "Smile", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        CareWorld.Touch(mouth, TouchPhase.Ended);
        CareWorld.NoErrors();
    }

    [Fact]
    public void J18_FoodOverAMouth_OpensIt_DroppedFoodIsEaten_FoodForAnimalsIsRefused()
    {
        Character boy = null;
        FoodParameters apple = null, hay = null;
        CareWorld.Build(() =>
        {
            boy = Eater(new Vector3(3, 0));
            apple = Food("Apple", new Vector3(-3, 0.5f), Color.green, FoodMouthType.Mouth);
            hay = Food("Hay", new Vector3(-6, 0.5f), Color.yellow, FoodMouthType.AnimalMouth);
        });
        var mouth = boy.transform.Find("Eater").position + new Vector3(0, -0.6f);

        CareWorld.Drag(apple.transform.position, mouth, release: false, hold: 0);
        Assert.True(CareWorld.Saw(boy, "Open", 0.3f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        Assert.True(CareWorld.Saw(boy, "Eat", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.True(apple == null);
        var crumbs = boy.transform.Find("Eater").GetComponentInChildren<ParticleSystem>();
        Assert.Equal(Color.green, crumbs.main.startColor.color);

        CareWorld.Drag(hay.transform.position, mouth, release: false, hold: 0);
        Assert.False(CareWorld.Saw(boy, "Open", 0.3f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        Assert.True(CareWorld.Saw(boy, "Mad", 1f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.True(hay != null);
        CareWorld.NoErrors();
    }

    static Animation Clip(GameObject go, string name, float length = 1f)
    {
        var a = go.AddComponent<Animation>();
        var clip = new AnimationClip(name, length);
        a.AddClip(clip, name);
        a.clip = clip;
        return a;
    }

    /// <summary>A juicer with its output holder (a glass snapped in it later) and its presets.</summary>
    static Sulciaspaude Juicer(string name, Vector3 at, Color preset)
    {
        var press = CareWorld.Obj(name, null, at);
        press.AddComponent<StaticObject>();
        CareWorld.Body(press, PhysicsBodyType.Click, 0.5f);
        var output = CareWorld.Obj("Out", press.transform, new Vector3(2, -at.y));
        output.AddComponent<StaticObject>();
        var holder = CareWorld.Holder<SnapperHolder>(output, "Glass", Vector3.zero);
        return CareWorld.Holder<Sulciaspaude>(press, "Food", new Vector3(0, 0.5f), "m_Color", preset, "m_Holder", holder,
            "m_Particle", CareWorld.Obj("Stream", press.transform).AddComponent<ParticleSystem>(),
            "m_Splash", CareWorld.Obj("Splash", press.transform).AddComponent<ParticleSystem>(),
            "m_Animation", Clip(CareWorld.Obj("Press", press.transform), "Squeeze"), "m_Contents", CareWorld.Obj("Fruit", press.transform).transform);
    }

    [Fact]
    public void J18_Juicer_FirstTapPoursItsPreset_ThenOnlyFood_AndALoadedUsedJuicerStaysUsed()
    {
        Sulciaspaude juicer = null, loaded = null;
        LiquidContainer glass = null;
        FoodParameters lemon = null;
        var orange = new Color(1, 0.5f, 0);
        CareWorld.Build(() =>
        {
            juicer = Juicer("Juicer", new Vector3(-4, 3), orange);
            loaded = Juicer("Loaded", new Vector3(8, 3), orange);
            glass = Glass(new Vector3(0, 0.5f));
            CareWorld.Snappable(glass, "Glass");
            lemon = Food("Lemon", new Vector3(-8, 0.5f), Color.yellow, FoodMouthType.Mouth);
            CareWorld.Snappable(lemon, "Food");
        });
        juicer.transform.Find("Out").GetComponent<SnapperHolder>().Snap(glass.GetComponent<Snapper>());
        EngineHost.Run(1f);
        Assert.False(juicer.CanSnap(lemon.GetComponent<Snapper>()));   // no food before the first pour

        CareWorld.Tap(juicer.transform.position);
        EngineHost.Run(3f);
        Assert.Equal(100, glass.GetLiquidFillRate());
        Assert.Equal(orange, glass.GetColor());

        CareWorld.Drag(lemon.transform.position, juicer.transform.position + new Vector3(0, -0.1f));
        EngineHost.Run(1f);
        Assert.True(lemon == null);
        Assert.Equal(Color.yellow, juicer.transform.Find("Splash").GetComponent<ParticleSystem>().main.startColor.color);

        loaded.ApplyState(juicer.GetState());
        Assert.False(((SulciaspaudeMicroSaveData)loaded.GetState()).First);
        CareWorld.NoErrors();
    }

    [Fact]
    public void J18_Oven_OpensForDough_BakesIt_AndItsAnimationSwapsTheDoughForBread()
    {
        Kepykla oven = null;
        Animator animator = null;
        FoodParameters dough = null;
        CareWorld.Build(() =>
        {
            var bread = Food("Bread", new Vector3(0, -20), Color.white, FoodMouthType.Mouth);
            CareWorld.Snappable(bread, "Food");
            CareWorld.AsPrefab(bread.gameObject);
            dough = Food("Dough", new Vector3(-4, 0.5f), Color.white, FoodMouthType.Mouth);
            CareWorld.Snappable(dough, "Food");

            var go = CareWorld.Obj("Oven", null, new Vector3(4, 0));
            go.AddComponent<StaticObject>();
            CareWorld.Body(go, PhysicsBodyType.DynamicInteraction, 1f, "Door", new Vector3(0, 1));
            var bake = new AnimationClip("Bake", 2f);
            bake.AddEvent(new AnimationEvent { time = 0.3f, functionName = "Anim_ReleaseSmoke" });
            bake.AddEvent(new AnimationEvent { time = 1f, functionName = "Anim_ObjectSwap" });
            bake.AddEvent(new AnimationEvent { time = 1.8f, functionName = "Anim_BakeEnded" });
            var controller = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip("TongueIn", 1f), bake } };
            animator = CareWorld.Add<Animator>(go, "runtimeAnimatorController", controller);
            var doors = CareWorld.Add<KepyklaAnimator>(go, "m_Animator", animator);
            var creator = CareWorld.Obj("Creator", go.transform, new Vector3(0, 1));
            CareWorld.Add<KepyklaIC>(creator, "m_PossibleObjectsToCreate", new List<GameObject>());
            oven = CareWorld.Holder<Kepykla>(go, "Food", new Vector3(0, 1), "m_Animator", doors,
                "m_FireParticles", CareWorld.Obj("Fire", go.transform).AddComponent<ParticleSystem>(),
                "m_SmokeParticles", new List<ParticleSystem> { CareWorld.Obj("Smoke", go.transform).AddComponent<ParticleSystem>() },
                "m_Changables", new[] { new ChangableObject { m_Input = "Dough", m_Outputs = new List<GameObject> { bread.gameObject } } },
                "m_ObjectCreator", creator.GetComponent<KepyklaIC>());
        });
        var door = oven.transform.position + new Vector3(0, 0.6f);

        CareWorld.Drag(dough.transform.position, door, release: false);
        Assert.True(animator.GetBool("TongueOut"));             // the door opens for bakeable food
        CareWorld.Touch(door, TouchPhase.Ended);
        EngineHost.Run(0.5f);
        Assert.Same(dough.GetComponent<Snapper>(), oven.GetAnySnappedSnapper());
        Assert.True(animator.GetBool("Bake"));

        animator.Play("Bake");                                  // the controller's transition on the Bake trigger
        EngineHost.Run(0.5f);
        Assert.True(oven.transform.Find("Fire").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(oven.transform.Find("Holder").GetComponent<PhysicsBody>().IsEnabled());   // closed while baking
        EngineHost.Run(2f);

        CareWorld.NoErrors();
        Assert.True(dough == null);
        var baked = oven.GetAnySnappedSnapper();
        Assert.StartsWith("Bread", baked.name);
        Assert.Equal(Vector3.one, baked.transform.localScale);
        Assert.True(oven.transform.Find("Holder").GetComponent<PhysicsBody>().IsEnabled());
    }

    [Fact]
    public void J18_Stove_FirewoodRaisesTheFireAndHeatsTheBurners_ItDiesDownAfterTenSeconds()
    {
        Virykle stove = null;
        Kaitlente left = null;
        GameObject log = null, log2 = null, log3 = null;
        CareWorld.Build(() =>
        {
            var go = CareWorld.Obj("Stove", null, new Vector3(4, 0));
            go.AddComponent<StaticObject>();
            CareWorld.Body(go, PhysicsBodyType.StaticInteraction, 1f, "Fire", new Vector3(0, 1));
            Kaitlente Burner(string n, float x)
            {
                var b = CareWorld.Obj(n, go.transform, new Vector3(x, 2));
                b.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                return CareWorld.Add<Kaitlente>(b, "m_SnapTransforms", new List<Transform>());
            }
            left = Burner("Left", -0.5f);
            stove = CareWorld.Add<Virykle>(go, "m_MainFire", CareWorld.Obj("Flame", go.transform).AddComponent<ParticleSystem>(),
                "m_Sparks", CareWorld.Obj("Sparks", go.transform).AddComponent<ParticleSystem>(), "m_HotL", left, "m_HotR", Burner("Right", 0.5f));
            for (int i = 0; i < 3; i++)
            {
                var l = CareWorld.Item(i == 0 ? "Log" : "Log" + (i + 1), new Vector3(-5 - 2 * i, 0.5f), "Malka");
                CareWorld.Body(l, PhysicsBodyType.StaticInteraction, 0.3f, "Wood");
            }
        });
        log = GameObject.Find("Log"); log2 = GameObject.Find("Log2"); log3 = GameObject.Find("Log3");
        var flame = stove.transform.Find("Flame").GetComponent<ParticleSystem>();
        Assert.False(flame.emission.enabled || left.IsHot());
        Assert.Null(stove.GetState());

        var fire = stove.transform.position + new Vector3(0, 0.5f);
        CareWorld.Drag(log.transform.position, fire);
        EngineHost.Run(0.5f);
        Assert.True(log == null);                               // fed to the fire
        Assert.True(flame.emission.enabled && left.IsHot());
        Assert.Equal(2, ((FirePlaceMicroSaveData)stove.GetState()).Level);
        EngineHost.Run(4f);
        Assert.Equal(1f, left.GetComponent<SpriteRenderer>().material.color.a, 2);   // the burner glows

        CareWorld.Drag(log2.transform.position, fire);
        CareWorld.Drag(log3.transform.position, fire);          // past the top level: used up, no change
        EngineHost.Run(0.5f);
        Assert.True(log3 == null);
        Assert.Equal(3, ((FirePlaceMicroSaveData)stove.GetState()).Level);

        EngineHost.Run(21f);
        Assert.Null(stove.GetState());
        Assert.False(flame.emission.enabled || left.IsHot());
        CareWorld.NoErrors();
    }
}
