// Jobs J18 (food and drink) and J19 (magic potion), in the level world of CareWorld (CareTests.cs).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds small care scenes with CareWorld: containers, mouths, food, appliances and the potion
/// table. The tests drive them with drags and taps, then check fill rates, colours, snapping,
/// animations seen and saved state.
/// </summary>
public class FoodTests
{
    /// <summary>
    /// Builds a container kind by field name: capacity m_MaxValue, its own type, and the types it
    /// may give to and take from. The J18 liquids test shows these lists decide where liquid can
    /// go.
    /// </summary>
    static DataLiquidContainer Kind(LiquidContainerType type, float max, LiquidContainerType[] giveTo, LiquidContainerType[] takeFrom) =>
        CareWorld.Asset<DataLiquidContainer>("m_MaxValue", max, "m_ContainerType", type, "m_RotateToTarget", true,
            "m_CanGiveTo", new List<LiquidContainerType>(giveTo), "m_CanTakeFrom", new List<LiquidContainerType>(takeFrom));

    /// <summary>
    /// An empty type list, for a kind that gives to or takes from nothing.
    /// </summary>
    static readonly LiquidContainerType[] None = new LiquidContainerType[0];

    /// <summary>A liquid container component of type T on go, with its DynamicInteraction body, centre and rotator.</summary>
    static T Container<T>(GameObject go, DataLiquidContainer kind, float radius = 0.5f, params object[] fields) where T : LiquidContainer
    {
        // Adds a DynamicInteraction body with the given radius on "Liquid". The object is its own
        // centre, and a new "Rotator" child tilts while pouring.
        var body = CareWorld.Body(go, PhysicsBodyType.DynamicInteraction, radius, "Liquid");
        var all = new List<object> { "m_ParameterObject", kind, "m_PhysicsBody", body, "m_CenterTransform", go.transform,
            "m_RotatorTransform", CareWorld.Obj("Rotator", go.transform).transform };
        // Extra name/value pairs follow the base ones, for example "m_Animation", anim, and all
        // are passed to CareWorld.Add in one array.
        all.AddRange(fields);
        return CareWorld.Add<T>(go, all.ToArray());
    }

    /// <summary>
    /// Jug: a big container that gives only to small ones and takes only from sources. Glass: a
    /// small one that gives to mouths and takes from big containers or sources.
    /// </summary>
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
        // Fill rates read as percentages here, so the glass starts half full.
        glass.Fill(50, Color.blue);

        // The drop point is half a unit left of the glass and 0.2 above it; HoldOver uses the same
        // offset.
        var over = glass.transform.position + new Vector3(-0.5f, 0.2f);
        CareWorld.Drag(jug.transform.position, over, release: false, hold: 50);
        // During the hold the glass is between 51 and 99: pouring has started but not finished.
        Assert.InRange(glass.GetLiquidFillRate(), 51, 99);                                              // pouring after the wait
        // DeltaAngle makes a z of 320 read as -40, so the check allows ±1 degree around a -40
        // tilt.
        Assert.Equal(-40f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);   // tilted towards the glass
        for (int i = 0; i < 60; i++) CareWorld.Touch(over, TouchPhase.Stationary);
        CareWorld.Touch(over, TouchPhase.Ended);
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Equal(100, glass.GetLiquidFillRate());
        // Both kinds hold 1, so the jug gave 50: the glass went from 50 to 100, the jug from 100
        // to 50, and the pour stopped when the glass was full.
        Assert.Equal(50, jug.GetLiquidFillRate());
        var mix = glass.GetColor();
        // Red and blue both above 0.3 means the colours were mixed, not replaced. The jug stays
        // pure red, and its rotator is back to 0 after the lift.
        Assert.True(mix.r > 0.3f && mix.b > 0.3f, "mixed " + mix);
        Assert.Equal(Color.red, jug.GetColor());
        Assert.Equal(0f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);
    }

    /// <summary>A character whose mouth drinks (MouthDrinker) and eats (MouthEater), at 1 unit above its feet.</summary>
    static Character Eater(Vector3 at)
    {
        // Drinker and Eater both sit 1 unit up. The Drinker is a Mouth container that takes only
        // from small containers. The Eater gets "Near" and "Bite" bodies like the ones Food gives
        // food.
        var boy = CareWorld.Character("Boy", at);
        var drinker = CareWorld.Obj("Drinker", boy.transform, new Vector3(0, 1));
        Container<MouthDrinker>(drinker, Kind(LiquidContainerType.Mouth, 1f, None, new[] { LiquidContainerType.FoodSmallContainer }), 0.4f);
        var eater = CareWorld.Obj("Eater", boy.transform, new Vector3(0, 1));
        CareWorld.Body(eater, PhysicsBodyType.DynamicInteraction, 0.4f, "Near");
        CareWorld.Body(eater, PhysicsBodyType.StaticInteraction, 0.4f, "Bite");
        eater.AddComponent<MouthEater>();
        return boy;
    }

    /// <summary>
    /// Food: an item with "Near" and "Bite" bodies of radius 0.3; eatenBy lists which mouth types
    /// may eat it.
    /// </summary>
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
        // The point (-0.4, -0.6) from the Drinker is the drop point over the mouth; Drink and the
        // other drinking tests reuse it.
        var mouth = boy.transform.Find("Drinker").position + new Vector3(-0.4f, -0.6f);

        CareWorld.Drag(glass.transform.position, mouth, release: false, hold: 0);
        // While the finger stays on the mouth, the boy must show Drink within 1.5 s; the 30% glass
        // is then empty.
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
        // Food aims at (0, -0.6) from the Eater, not at the drinking point.
        var mouth = boy.transform.Find("Eater").position + new Vector3(0, -0.6f);

        CareWorld.Drag(apple.transform.position, mouth, release: false, hold: 0);
        // Held over the mouth, the apple opens it within 0.3 s. Lifting the finger drops it and it
        // is eaten, so the destroyed apple compares equal to null.
        Assert.True(CareWorld.Saw(boy, "Open", 0.3f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        Assert.True(CareWorld.Saw(boy, "Eat", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.True(apple == null);
        var crumbs = boy.transform.Find("Eater").GetComponentInChildren<ParticleSystem>();
        // The crumbs under the Eater take the eaten food's colour.
        Assert.Equal(Color.green, crumbs.main.startColor.color);

        CareWorld.Drag(hay.transform.position, mouth, release: false, hold: 0);
        // Hay is only for AnimalMouth: the mouth stays shut, the boy is Mad when it is dropped,
        // and the hay remains.
        Assert.False(CareWorld.Saw(boy, "Open", 0.3f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        Assert.True(CareWorld.Saw(boy, "Mad", 1f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.True(hay != null);
        CareWorld.NoErrors();
    }

    /// <summary>
    /// Adds an Animation with a single clip of that name and length, set as its default clip.
    /// </summary>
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
        // "Out" has local y -at.y, so it lies on y 0 in the world: a juicer at (-4, 3) puts it at
        // (-2, 0).
        var output = CareWorld.Obj("Out", press.transform, new Vector3(2, -at.y));
        output.AddComponent<StaticObject>();
        var holder = CareWorld.Holder<SnapperHolder>(output, "Glass", Vector3.zero);
        // The press is a holder for "Food" at (0, 0.5), with the preset colour and output holder;
        // "Squeeze" is its press animation.
        return CareWorld.Holder<Sulciaspaude>(press, "Food", new Vector3(0, 0.5f), "m_Color", preset, "m_Holder", holder,
            "m_Particle", CareWorld.Obj("Stream", press.transform).AddComponent<ParticleSystem>(),
            "m_Splash", CareWorld.Obj("Splash", press.transform).AddComponent<ParticleSystem>(),
            "m_Animation", Clip(CareWorld.Obj("Press", press.transform), "Squeeze"), "m_Contents", CareWorld.Obj("Fruit", press.transform).transform);
    }

    [Fact]
    public void J18_ACharacterSeatedWhereEatingIsForbidden_RefusesFoodAndDrink()
    {
        Character boy = null;
        LiquidContainer glass = null;
        FoodParameters apple = null;
        CareWorld.Build(() =>
        {
            boy = Eater(new Vector3(3, 0));
            boy.gameObject.AddComponent<CharacterBehaviourDecision>();
            glass = Glass(new Vector3(-3, 0.5f));
            apple = Food("Apple", new Vector3(-6, 0.5f), Color.green, FoodMouthType.Mouth);
        });
        var decisions = boy.GetComponent<BehaviourDecisionBase>();
        decisions.Get<DrinkDecisionType>().SetOn(true);         // as a seat that forbids eating and drinking sets them
        decisions.Get<EatDecisionType>().SetOn(true);
        glass.Fill(30, Color.red);

        var mouth = boy.transform.Find("Drinker").position + new Vector3(-0.4f, -0.6f);
        CareWorld.Drag(glass.transform.position, mouth, release: false, hold: 0);
        Assert.False(CareWorld.Saw(boy, "Drink", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        CareWorld.Touch(mouth + new Vector3(-3, 0), TouchPhase.Ended);
        Assert.Equal(30, glass.GetLiquidFillRate());

        CareWorld.Drag(apple.transform.position, mouth, release: false, hold: 0);
        Assert.True(CareWorld.Saw(boy, "Mad", 1f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.True(apple != null);
        CareWorld.NoErrors();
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
        // The glass is snapped into "Out" directly, without a drag.
        juicer.transform.Find("Out").GetComponent<SnapperHolder>().Snap(glass.GetComponent<Snapper>());
        EngineHost.Run(1f);
        Assert.False(juicer.CanSnap(lemon.GetComponent<Snapper>()));   // no food before the first pour

        // The first tap pours the preset: after 3 s the glass is full and orange.
        CareWorld.Tap(juicer.transform.position);
        EngineHost.Run(3f);
        Assert.Equal(100, glass.GetLiquidFillRate());
        Assert.Equal(orange, glass.GetColor());

        // The lemon is dropped just below the press. It is used up, and the splash takes its
        // yellow.
        CareWorld.Drag(lemon.transform.position, juicer.transform.position + new Vector3(0, -0.1f));
        EngineHost.Run(1f);
        Assert.True(lemon == null);
        Assert.Equal(Color.yellow, juicer.transform.Find("Splash").GetComponent<ParticleSystem>().main.startColor.color);

        // "loaded" is never tapped, yet after taking the used juicer's state its First flag is
        // false.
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
            // The bread is built far below (y -20) and made a prefab: the output that the Dough
            // entry in m_Changables turns into.
            var bread = Food("Bread", new Vector3(0, -20), Color.white, FoodMouthType.Mouth);
            CareWorld.Snappable(bread, "Food");
            CareWorld.AsPrefab(bread.gameObject);
            dough = Food("Dough", new Vector3(-4, 0.5f), Color.white, FoodMouthType.Mouth);
            CareWorld.Snappable(dough, "Food");

            var go = CareWorld.Obj("Oven", null, new Vector3(4, 0));
            go.AddComponent<StaticObject>();
            // The door's body is offset 1 up, near the door point checked below.
            CareWorld.Body(go, PhysicsBodyType.DynamicInteraction, 1f, "Door", new Vector3(0, 1));
            // Bake lasts 2 s and calls Anim_ReleaseSmoke at 0.3 s, Anim_ObjectSwap at 1 s and
            // Anim_BakeEnded at 1.8 s on the oven object.
            var bake = new AnimationClip("Bake", 2f);
            bake.AddEvent(new AnimationEvent { time = 0.3f, functionName = "Anim_ReleaseSmoke" });
            bake.AddEvent(new AnimationEvent { time = 1f, functionName = "Anim_ObjectSwap" });
            bake.AddEvent(new AnimationEvent { time = 1.8f, functionName = "Anim_BakeEnded" });
            var controller = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip("TongueIn", 1f), bake } };
            animator = CareWorld.Add<Animator>(go, "runtimeAnimatorController", controller);
            var doors = CareWorld.Add<KepyklaAnimator>(go, "m_Animator", animator);
            var creator = CareWorld.Obj("Creator", go.transform, new Vector3(0, 1));
            CareWorld.Add<KepyklaIC>(creator, "m_PossibleObjectsToCreate", new List<GameObject>());
            // The oven holds "Food" at (0, 1) and turns an input named "Dough" into the bread
            // prefab.
            oven = CareWorld.Holder<Kepykla>(go, "Food", new Vector3(0, 1), "m_Animator", doors,
                "m_FireParticles", CareWorld.Obj("Fire", go.transform).AddComponent<ParticleSystem>(),
                "m_SmokeParticles", new List<ParticleSystem> { CareWorld.Obj("Smoke", go.transform).AddComponent<ParticleSystem>() },
                "m_Changables", new[] { new ChangableObject { m_Input = "Dough", m_Outputs = new List<GameObject> { bread.gameObject } } },
                "m_ObjectCreator", creator.GetComponent<KepyklaIC>());
        });
        var door = oven.transform.position + new Vector3(0, 0.6f);

        CareWorld.Drag(dough.transform.position, door, release: false);
        // While bakeable dough is held over the door, the TongueOut bool is set.
        Assert.True(animator.GetBool("TongueOut"));             // the door opens for bakeable food
        CareWorld.Touch(door, TouchPhase.Ended);
        EngineHost.Run(0.5f);
        Assert.Same(dough.GetComponent<Snapper>(), oven.GetAnySnappedSnapper());
        Assert.True(animator.GetBool("Bake"));

        animator.Play("Bake");                                  // the controller's transition on the Bake trigger
        // At 0.5 s the smoke event at 0.3 s has run, and the fire plays.
        EngineHost.Run(0.5f);
        Assert.True(oven.transform.Find("Fire").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(oven.transform.Find("Holder").GetComponent<PhysicsBody>().IsEnabled());   // closed while baking
        // Two more seconds pass the swap at 1 s and the end at 1.8 s.
        EngineHost.Run(2f);

        CareWorld.NoErrors();
        Assert.True(dough == null);
        var baked = oven.GetAnySnappedSnapper();
        // The snapped object is now a bread instance whose name starts with "Bread", at scale one,
        // and the holder's body is enabled again.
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
            // Each burner sits 2 up, at x -0.5 or 0.5, with its sprite starting fully transparent.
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
                // Three logs: "Log" at x -5, then "Log2" at -7 and "Log3" at -9 (for i 1, the name
                // is "Log" + 2).
                var l = CareWorld.Item(i == 0 ? "Log" : "Log" + (i + 1), new Vector3(-5 - 2 * i, 0.5f), "Malka");
                CareWorld.Body(l, PhysicsBodyType.StaticInteraction, 0.3f, "Wood");
            }
        });
        // Looked up after Build so each can be checked against null once the fire has used it up.
        log = GameObject.Find("Log"); log2 = GameObject.Find("Log2"); log3 = GameObject.Find("Log3");
        var flame = stove.transform.Find("Flame").GetComponent<ParticleSystem>();
        Assert.False(flame.emission.enabled || left.IsHot());
        // A cold stove has no flame, no hot burner and a null state.
        Assert.Null(stove.GetState());

        var fire = stove.transform.position + new Vector3(0, 0.5f);
        CareWorld.Drag(log.transform.position, fire);
        EngineHost.Run(0.5f);
        Assert.True(log == null);                               // fed to the fire
        Assert.True(flame.emission.enabled && left.IsHot());
        // One log gives level 2 in the saved state.
        Assert.Equal(2, ((FirePlaceMicroSaveData)stove.GetState()).Level);
        EngineHost.Run(4f);
        // After four more seconds the burner's material alpha has reached 1, to two decimals.
        Assert.Equal(1f, left.GetComponent<SpriteRenderer>().material.color.a, 2);   // the burner glows

        CareWorld.Drag(log2.transform.position, fire);
        CareWorld.Drag(log3.transform.position, fire);          // past the top level: used up, no change
        EngineHost.Run(0.5f);
        Assert.True(log3 == null);
        // The second log gives level 3; the third is consumed while the level stays at 3.
        Assert.Equal(3, ((FirePlaceMicroSaveData)stove.GetState()).Level);

        // After 21 s with no more wood, the state is null and the flame and burner are off again.
        EngineHost.Run(21f);
        Assert.Null(stove.GetState());
        Assert.False(flame.emission.enabled || left.IsHot());
        CareWorld.NoErrors();
    }

    [Fact]
    public void J18_SoupDrunkToTheBottom_TheFoodInItIsEatenToo()
    {
        Character boy = null;
        LiquidContainer bowl = null;
        FoodParameters carrot = null;
        var orange = new Color(1, 0.5f, 0, 1);
        CareWorld.Build(() =>
        {
            boy = Eater(new Vector3(3, 0));
            var go = CareWorld.Item("Soup", new Vector3(-3, 0.5f));
            var level = CareWorld.Obj("Level", go.transform);
            CareWorld.Add<OptiMomentFactorAnimation>(level, "m_Animation", Clip(level, "Fill"));
            // The soup bowl holds 0.3, gives only to mouths and takes from nothing. Its "Fill"
            // animation is driven through the OptiMomentFactorAnimation on "Level".
            bowl = Container<LiquidContainer_Transparent>(go, Kind(LiquidContainerType.FoodSmallContainer, 0.3f, new[] { LiquidContainerType.Mouth }, None), 0.5f,
                "m_Animation", level.GetComponent<OptiMomentFactorAnimation>(), "m_MaterialsTransforms", new List<Transform>(), "m_ByPassCheckTransforms", new List<Transform>());
            carrot = Food("Carrot", Vector3.zero, orange, FoodMouthType.Mouth);
            // SetParent with false keeps the carrot's local position at zero, inside the bowl.
            carrot.transform.SetParent(go.transform, false);
        });
        bowl.Fill(100, Color.yellow);
        var mouth = boy.transform.Find("Drinker").position + new Vector3(-0.4f, -0.6f);

        CareWorld.Drag(bowl.transform.position, mouth, release: false, hold: 0);
        // The bowl is brought to the drinking point, yet the boy is seen eating within 2.5 s.
        Assert.True(CareWorld.Saw(boy, "Eat", 2.5f, () => CareWorld.Touch(mouth, TouchPhase.Stationary)));
        CareWorld.Touch(mouth, TouchPhase.Ended);
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Equal(0, bowl.GetLiquidFillRate());
        Assert.True(carrot == null);
        // The crumbs take the carrot's orange, not the yellow of the soup.
        Assert.Equal(orange, boy.transform.Find("Eater").GetComponentInChildren<ParticleSystem>().main.startColor.color);
    }

    [Fact]
    public void J18_Liquids_GoOnlyWhereTheTypesAllow_AKettleNeverEmpties_AndLevelColourAndMagicAreSaved()
    {
        LiquidContainer jug = null, vase = null, glass = null, copy = null;
        KettleLC kettle = null;
        CareWorld.Build(() =>
        {
            jug = Jug(new Vector3(-4, 0.5f));
            vase = Container<LiquidContainer>(CareWorld.Item("Vase", new Vector3(0, 0.5f)),
                Kind(LiquidContainerType.FoodSourceContainer, 1f, None, new[] { LiquidContainerType.FoodBigContainer }));
            glass = Glass(new Vector3(4, 0.5f));
            copy = Glass(new Vector3(8, 0.5f));
            // The kettle is a source that gives only to small containers. Its steam particles sit
            // at the scene root, so they are found by name.
            kettle = Container<KettleLC>(CareWorld.Item("Kettle", new Vector3(-8, 0.5f)),
                Kind(LiquidContainerType.FoodSourceContainer, 1f, new[] { LiquidContainerType.FoodSmallContainer }, None), 0.5f,
                "Particles", CareWorld.Obj("Steam", null).AddComponent<ParticleSystem>());
        });
        jug.Fill(100, Color.red);
        kettle.Fill(100, Color.green);

        // Drags giver over the taker's drop point, holds it for the given frames, runs during
        // while still held, lifts, then waits 1 s.
        void HoldOver(LiquidContainer giver, LiquidContainer taker, int frames, System.Action during = null)
        {
            var over = taker.transform.position + new Vector3(-0.5f, 0.2f);
            CareWorld.Drag(giver.transform.position, over, release: false, hold: frames);
            during?.Invoke();
            CareWorld.Touch(over, TouchPhase.Ended);
            EngineHost.Run(1f);
        }

        HoldOver(jug, vase, 60);                                // a jug may not give to a source container
        Assert.Equal(0, vase.GetLiquidFillRate());
        // The jug gives only to small containers, so the vase stays empty and the jug stays full.
        Assert.Equal(100, jug.GetLiquidFillRate());

        var steam = GameObject.Find("Steam").GetComponent<ParticleSystem>();
        HoldOver(kettle, glass, 50, () =>
        {
            // During the hold the kettle pours; 60 more stationary frames fill the glass, and the
            // steam stops.
            Assert.True(steam.emission.enabled);                // pouring
            for (int i = 0; i < 60; i++) CareWorld.Touch(glass.transform.position + new Vector3(-0.5f, 0.2f), TouchPhase.Stationary);
            Assert.False(steam.emission.enabled);               // the glass is full: the pour ended
        });
        Assert.Equal(100, glass.GetLiquidFillRate());
        // The kettle is still at 100 after filling the glass.
        Assert.Equal(100, kettle.GetLiquidFillRate());
        HoldOver(jug, glass, 60);                               // nothing goes into a full glass
        Assert.Equal(100, jug.GetLiquidFillRate());

        glass.SetLiquidParameters(new MagicLiquidParameters { Type = 2, Color = 1 });
        // The copy, restored from the glass's state, gets its fill, its green from the kettle, and
        // its magic Type 2 and Color 1.
        copy.ApplyState(glass.GetState());
        Assert.Equal(100, copy.GetLiquidFillRate());
        Assert.Equal(Color.green, copy.GetColor());
        var magic = Assert.IsType<MagicLiquidParameters>(copy.GetLiquidParameters());
        Assert.Equal(2, magic.Type);
        Assert.Equal(1, magic.Color);
        CareWorld.NoErrors();
    }

    static GameObject Slice(string name, Vector3 at, bool bottom)
    {
        var go = CareWorld.Item(name, at);
        // The usual Snapper is destroyed so that SandwichS is the layer's only snapper.
        CareWorld.Snappable(go.transform, "Sandwich");
        Object.DestroyImmediate(go.GetComponent<Snapper>());
        CareWorld.Add<SandwichS>(go, "m_ParameterObject", CareWorld.Asset<DataSnapper>());
        CareWorld.Body(go, PhysicsBodyType.SnapperHolder, 1f, null);        // the layer's own holder body, on the layer
        // Each layer can hold one "Sandwich" layer in a slot 0.2 above itself. Only a bottom slice
        // gets a "Size" mark.
        CareWorld.Add<SandwichSH>(go, "m_ParameterObject", CareWorld.Asset<DataSnapperHolder>("m_SnapTags", new List<string> { "Sandwich" }),
            "m_SnapTransforms", new List<Transform> { CareWorld.Obj("Slot", go.transform, new Vector3(0, 0.2f)).transform }, "m_SnapTransformName", "",
            "m_ConcurentSnapperHolders", new SnapperHolder[0], "m_SizeTransform", bottom ? CareWorld.Obj("Size", go.transform).transform : null);
        return go;
    }

    [Fact]
    public void J18_SandwichLayers_StackOnlyOnABottomSlice_AndTheStackGrows()
    {
        GameObject bottom = null, ham = null, top = null;
        CareWorld.Build(() =>
        {
            bottom = Slice("Bread", new Vector3(4, 0.5f), true);
            ham = Slice("Ham", new Vector3(-4, 0.5f), false);
            top = Slice("Cheese", new Vector3(-8, 0.5f), false);
        });

        CareWorld.Drag(top.transform.position, ham.transform.position + new Vector3(0, -0.4f));   // no stack starts on a plain layer
        EngineHost.Run(1f);
        Assert.Null(top.GetComponent<SandwichS>().GetSnapperHolder());

        CareWorld.Drag(ham.transform.position, bottom.transform.position + new Vector3(0, -0.4f));
        EngineHost.Run(1f);
        CareWorld.Drag(top.transform.position, ham.transform.position + new Vector3(0, -0.4f));
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        // The stack chains holders: ham sits in the bread's holder, and cheese in the ham's.
        Assert.Same(bottom.GetComponent<SandwichSH>(), ham.GetComponent<SandwichS>().GetSnapperHolder());
        Assert.Same(ham.GetComponent<SandwichSH>(), top.GetComponent<SandwichS>().GetSnapperHolder());
        Assert.True(top.GetComponent<SandwichSH>().IsSandwichingAtTheMoment());
        Assert.False(ham.transform.Find("Click").GetComponent<PhysicsBody>().IsEnabled());      // stacked layers are picked with the stack
        Assert.False(bottom.GetComponent<PhysicsBody>().IsEnabled());                          // one layer per layer
        // Two layers at 0.2 each put the size mark at 0.4, the height of the top layer.
        Assert.Equal(0.4f, bottom.transform.Find("Size").localPosition.y, 3);                  // the size mark sits on the top layer
        // m_Distance is read by name on the bottom's DynamicPosition.
        Assert.Equal(0.008f, (float)CareWorld.Get(bottom.GetComponent<DynamicPosition>(), "m_Distance"), 4);
    }

    [Fact]
    public void J18_Pot_TakesFoodButNotSpice_ShrinksWideFoodIntoItsWidth_AndTintsTheSplash()
    {
        MiniPuodasSH pot = null;
        FoodParameters pumpkin = null, pepper = null;
        CareWorld.Build(() =>
        {
            var go = CareWorld.Obj("Pot", null, new Vector3(4, 0));
            go.AddComponent<StaticObject>();
            // A big container that neither gives nor takes, holding green liquid; the splash
            // colour comes from it.
            Container<LiquidContainer>(go, Kind(LiquidContainerType.FoodBigContainer, 1f, None, None), 0.1f, "m_LiquidColor", Color.green);
            // The food slot is offset 0.4 to the right, and the pot is 1 wide.
            pot = CareWorld.Holder<MiniPuodasSH>(go, "Food", new Vector3(0.4f, 1), "m_Width", 1f);
            pot.Parameters().m_Effect = ParticleType.ClothesWear;
            pumpkin = Food("Pumpkin", new Vector3(-4, 0.5f), Color.yellow, FoodMouthType.Mouth);
            CareWorld.Add<ObjectBottom>(pumpkin.gameObject, "m_Width", 2f);
            CareWorld.Snappable(pumpkin, "Food");
            pepper = Food("Pepper", new Vector3(-8, 0.5f), Color.red, FoodMouthType.Mouth);
            // Spice keeps a default ObjectBottom; the pumpkin's bottom is 2 wide.
            pepper.m_IsSpices = true;
            pepper.gameObject.AddComponent<ObjectBottom>();
            CareWorld.Snappable(pepper, "Food");
        });
        var slot = pot.GetSnapTransform(0);

        Assert.False(pot.CanSnap(pepper.GetComponent<Snapper>()));
        CareWorld.Drag(pumpkin.transform.position, slot.position + new Vector3(0, -0.4f));
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Same(pot, pumpkin.GetComponent<Snapper>().GetSnapperHolder());
        // A width of 2 into a pot 1 wide gives a slot scale of 1 / 2 = 0.5.
        Assert.Equal(0.5f, slot.localScale.x, 3);                 // width 2 into a pot of width 1
        // The slot moves from its 0.4 offset back to the pot's centre.
        Assert.Equal(pot.transform.position.x, slot.position.x, 3); // moved in so it fits
        // The splash is the particle system whose name starts with "Effect"; it takes the pot's
        // green.
        var splash = System.Array.Find(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Effect"));
        Assert.Equal(Color.green, splash.main.startColor.color);
    }

    [Fact]
    public void J18_SamovarTap_FillsTheGlassUnderIt_AndAFillSpoutFillsAGlassSnappedInIt()
    {
        Samovaras samovar = null;
        LiquidFillSnapperHolder spout = null;
        LiquidContainer cup = null, glass = null;
        var tea = new Color(0.6f, 0.3f, 0.1f, 1);
        CareWorld.Build(() =>
        {
            var go = CareWorld.Obj("Samovar", null, new Vector3(-4, 2));
            go.AddComponent<StaticObject>();
            CareWorld.Body(go, PhysicsBodyType.Click, 0.5f);
            var flow = CareWorld.Obj("Flow", go.transform).AddComponent<ParticleSystem>();
            var main = flow.main;
            // The tea colour is set on the flow's start colour, and the cup ends up that colour.
            main.startColor = tea;
            // The glass spot is 1.5 right of and 2 below the samovar, under its stream.
            var spot = CareWorld.Obj("GlassSpot", go.transform, new Vector3(1.5f, -2));
            spot.AddComponent<StaticObject>();
            samovar = CareWorld.Add<Samovaras>(go, "m_Flow", flow, "m_LiquidStream", CareWorld.Obj("Stream", go.transform),
                "m_HandleAnim", CareWorld.Obj("Handle", go.transform).AddComponent<Animator>(), "m_FaceAnim", CareWorld.Obj("Face", go.transform).AddComponent<Animator>(),
                "m_GlassSnapper", CareWorld.Holder<SnapperHolder>(spot, "Glass", Vector3.zero), "m_LoopSoundType", new SoundType("TeaLoop"));
            cup = Glass(new Vector3(0, 0.5f));
            CareWorld.Snappable(cup, "Glass");

            var tap = CareWorld.Obj("Spout", null, new Vector3(6, 0));
            tap.AddComponent<StaticObject>();
            // The spout holds one "Glass" at (0, 1) and fills it with cyan.
            spout = CareWorld.Holder<LiquidFillSnapperHolder>(tap, "Glass", new Vector3(0, 1), "m_FillLiquidColor", Color.cyan,
                "m_FillAnimation", Clip(CareWorld.Obj("Tap", tap.transform), "Fill"), "m_LiquidParticles", CareWorld.Obj("Water", tap.transform).AddComponent<ParticleSystem>());
            glass = Glass(new Vector3(3, 0.5f));
            CareWorld.Snappable(glass, "Glass");
        });
        samovar.transform.Find("GlassSpot").GetComponent<SnapperHolder>().Snap(cup.GetComponent<Snapper>());
        EngineHost.Run(0.5f);

        CareWorld.Tap(samovar.transform.position);
        Assert.True(samovar.transform.Find("Stream").gameObject.activeSelf);
        // The first tap shows the stream and sets the handle's Turn bool; the second tap hides the
        // stream again.
        Assert.True(samovar.transform.Find("Handle").GetComponent<Animator>().GetBool("Turn"));
        EngineHost.Run(2.5f);
        // After 2.5 s the snapped cup is full of tea.
        Assert.Equal(100, cup.GetLiquidFillRate());
        Assert.Equal(tea, cup.GetColor());
        CareWorld.Tap(samovar.transform.position);
        Assert.False(samovar.transform.Find("Stream").gameObject.activeSelf);

        CareWorld.Drag(glass.transform.position, spout.GetSnapTransform(0).position + new Vector3(0, -0.4f));
        EngineHost.Run(0.5f);
        // The glass dropped under the spout's slot snaps into it, fills to 100 cyan within 3 s,
        // and the water then stops.
        Assert.Same(spout, glass.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(3f);
        CareWorld.NoErrors();
        Assert.Equal(100, glass.GetLiquidFillRate());
        Assert.Equal(Color.cyan, glass.GetColor());
        Assert.False(spout.transform.Find("Water").GetComponent<ParticleSystem>().emission.enabled);
    }

    // ---- J19: the potion table (glass, pot with a flask), the magic animal prefab and its manager ----
    static readonly Color[] BodyColors = { Color.white, Color.blue }, ShadowColors = { Color.gray, new Color(0, 0, 0.5f) },
        LightColors = { Color.white, Color.cyan }, SproutColors = { Color.white, Color.magenta }, SproutShadowColors = { Color.gray, new Color(0.5f, 0, 0.5f) };

    /// <summary>
    /// A new named child with a MeshRenderer.
    /// </summary>
    static MeshRenderer Mesh(string name, Transform parent) => CareWorld.Obj(name, parent).AddComponent<MeshRenderer>();

    /// <summary>Scene part: MagicAnimalManager with one sprout prefab per type, the prefab precache listing
    /// "Boy" and "Magic_Ant", PrefabsManager; and a Boy in the scene who can drink.</summary>
    static Character MagicWorld()
    {
        var manager = CareWorld.Obj("MagicAnimalManager");
        CareWorld.Add<MagicAnimalManager>(manager, "m_CharacterTypes", new[] { "Magic_Ant" }, "m_Colors", BodyColors, "m_ShadowColors", ShadowColors,
            "m_LightingColors", LightColors, "m_SproutColors", SproutColors, "m_SproutShadowColors", SproutShadowColors,
            "m_Logos", new[] { CareWorld.SpotSprite, CareWorld.SpotSprite });
        // Each SproutType gets its own prefab "Sprout<type>", with Skin and Shine meshes, and its
        // own entity on the manager.
        foreach (SproutType t in System.Enum.GetValues(typeof(SproutType)))
        {
            var sprout = CareWorld.Prefab("Sprout" + t);
            CareWorld.Add<MagicAnimalSproutRoot>(sprout, "m_NormalRenderer", new[] { Mesh("Skin", sprout.transform) }, "m_LightingRenderer", new[] { Mesh("Shine", sprout.transform) });
            CareWorld.Add<MagicAnimalManagerEntity>(manager, "m_Type", t, "m_Sprouts", new[] { sprout });
        }

        // The ant and the boy prefab are built far below (y -30), each with a Drinker. The ant has
        // a head 1.5 up with a Head-type horn sprout.
        var ant = Drinking(CareWorld.Item("Magic_Ant", new Vector3(0, -30)));
        var head = CareWorld.Obj("Head", ant.transform, new Vector3(0, 1.5f));
        var horns = CareWorld.Obj("Horns", head.transform);
        CareWorld.Add<MagicAnimalSprout>(horns, "m_Type", SproutType.Head, "m_SproutTransform", horns.transform);
        CareWorld.Add<MagicAnimalCharacter>(ant, "m_HeadTransform", head.transform, "m_AnimalHeadCenterTransform", head.transform,
            "m_BodyRenderers", new[] { Mesh("Body", ant.transform) }, "m_ShadowRenderers", new[] { Mesh("Shadow", ant.transform) },
            "m_LightingRenderers", new[] { Mesh("Light", ant.transform) }, "m_OptimizeMerge", new Transform[0], "m_OptimizeMergeMoving", new Transform[0],
            "m_OptimizeMeshFilter", CareWorld.Obj("Merged", ant.transform).AddComponent<MeshFilter>());
        ant.AddComponent<CharacterClothes>();
        ant.AddComponent<CharacterEmotions>();
        var boyPrefab = Drinking(CareWorld.Character("Boy", new Vector3(0, -30)).gameObject);
        // Both are made prefabs and listed as global dynamic objects; the project list stays
        // empty.
        CareWorld.Add<GlobalPrecacheManager>(CareWorld.Obj("GlobalPrecacheManager"), "m_DynamicObjects", new[] { CareWorld.AsPrefab(ant), CareWorld.AsPrefab(boyPrefab) });
        CareWorld.Add<ProjectPrecacheManager>(CareWorld.Obj("ProjectPrecacheManager"), "m_DynamicObjects", new GameObject[0]);
        CareWorld.Obj("PrefabsManager").AddComponent<PrefabsManager>();
        // The scene's own boy at (3, 0), with a Drinker, is the one who drinks.
        return Drinking(CareWorld.Character("Boy", new Vector3(3, 0)).gameObject).GetComponent<Character>();
    }

    /// <summary>
    /// Adds a Drinker mouth 1 up that takes from small containers, and returns the same object so
    /// calls can be chained.
    /// </summary>
    static GameObject Drinking(GameObject character)
    {
        Container<MouthDrinker>(CareWorld.Obj("Drinker", character.transform, new Vector3(0, 1)),
            Kind(LiquidContainerType.Mouth, 1f, None, new[] { LiquidContainerType.FoodSmallContainer }), 0.4f);
        return character;
    }

    /// <summary>The potion table: a magic glass (3 ingredient places) filling the flask snapped in its pot.</summary>
    static MagicGlassSH PotionTable(out LiquidContainer flask)
    {
        var potGo = CareWorld.Obj("Pot", null, new Vector3(-8, 0));
        potGo.AddComponent<StaticObject>();
        var fill = CareWorld.Obj("Fill", potGo.transform);
        // The pot holds the "Flask" at (0, 1), with pour particles and a two-state "Fill"
        // animation.
        var pot = CareWorld.Holder<MagicPotSnapperHolder>(potGo, "Flask", new Vector3(0, 1), "m_LiquidParticles", CareWorld.Obj("Pour", potGo.transform).AddComponent<ParticleSystem>(),
            "m_FillAnimation", CareWorld.Add<OptiTwoStateAnimationController>(fill, "m_Animation", Clip(fill, "Fill")));
        var glassGo = CareWorld.Obj("MagicGlass", null, new Vector3(-4, 0));
        glassGo.AddComponent<StaticObject>();
        var animation = Clip(CareWorld.Obj("Glass", glassGo.transform), "Glass1");
        // The glass animation has "Glass1" and "Glass1_Press" clips.
        animation.AddClip(new AnimationClip("Glass1_Press", 0.5f), "Glass1_Press");
        var material = new Material(Shader.Find("Sprites/Default"));
        var slots = new List<Transform>();
        // Three places: Place0 at x -0.3, Place1 at 0 and Place2 at 0.3, all 1 up.
        for (int i = 0; i < 3; i++) slots.Add(CareWorld.Obj("Place" + i, glassGo.transform, new Vector3(0.3f * i - 0.3f, 1)).transform);
        var glass = CareWorld.Holder<MagicGlassSH>(glassGo, "Ingredient", new Vector3(0, 1), "m_SnapTransforms", slots, "m_GlassHolder", pot,
            "m_MaterialD", material, "m_MaterialD2", material, "m_MaterialL", material, "m_Animation", animation, "m_StepZet", -0.01f,
            "m_ParticlesSplash", CareWorld.Obj("Splash", glassGo.transform).AddComponent<ParticleSystem>(),
            "m_ParticleSteam", CareWorld.Obj("Steam", glassGo.transform).AddComponent<ParticleSystem>(),
            "m_ParticleStars", CareWorld.Obj("Stars", glassGo.transform).AddComponent<ParticleSystem>(),
            "m_LogoMesh", new[] { CareWorld.Obj("Logo", glassGo.transform).AddComponent<SpriteRenderer>() },
            "m_MaterialDMeshes", new[] { Mesh("Liquid", glassGo.transform) }, "m_MaterialD2Meshes", new MeshRenderer[0], "m_MaterialLMeshes", new MeshRenderer[0]);
        // The flask holds 0.3, gives to mouths and takes from sources; it snaps as "Flask".
        flask = Container<LiquidContainer>(CareWorld.Item("Flask", new Vector3(-12, 0.5f)),
            Kind(LiquidContainerType.FoodSmallContainer, 0.3f, new[] { LiquidContainerType.Mouth }, new[] { LiquidContainerType.FoodSourceContainer }));
        CareWorld.Snappable(flask, "Flask");
        return glass;
    }

    static MagicIngradient Ingredient(string name, Vector3 at, MagicIngradientType type, int value)
    {
        // An ingredient snaps as "Ingredient" and carries its kind and value.
        var go = CareWorld.Item(name, at);
        CareWorld.Snappable(go.transform, "Ingredient");
        go.AddComponent<ObjectBottom>();
        return CareWorld.Add<MagicIngradient>(go, "m_Type", type, "m_Value", value);
    }

    static void Drink(LiquidContainer from, Component who)
    {
        var mouth = who.transform.Find("Drinker").position + new Vector3(-0.4f, -0.6f);
        // Held at the mouth for 90 frames, then moved 0.4 left per frame to 4 units away, and
        // lifted there rather than on the mouth.
        CareWorld.Drag(from.transform.position, mouth, release: false, hold: 90);
        for (int i = 1; i <= 10; i++) CareWorld.Touch(mouth + new Vector3(-0.4f * i, 0), TouchPhase.Moved);   // taken away again
        CareWorld.Touch(mouth + new Vector3(-4, 0), TouchPhase.Ended);
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void J19_IngredientsMixedInTheGlass_FillTheFlask_AndDrinkingItTurnsTheBoyIntoAMagicAnimal()
    {
        Character boy = null;
        MagicGlassSH glass = null;
        LiquidContainer flask = null;
        MagicIngradient berry = null, horn = null;
        CareWorld.Build(() =>
        {
            boy = MagicWorld();
            glass = PotionTable(out flask);
            berry = Ingredient("Berry", new Vector3(0, 0.5f), MagicIngradientType.Color, 1);
            horn = Ingredient("AntHorn", new Vector3(-1.5f, 0.5f), MagicIngradientType.Type, 0);
        });
        var pot = GameObject.Find("Pot").GetComponent<MagicPotSnapperHolder>();
        // The flask is snapped into the pot directly, and 3 s pass before the ingredients go in.
        pot.Snap(flask.GetComponent<Snapper>());
        EngineHost.Run(3f);

        // Both ingredients are dropped 0.4 below Place1.
        CareWorld.Drag(berry.transform.position, glass.GetSnapTransform(1).position + new Vector3(0, -0.4f));
        CareWorld.Drag(horn.transform.position, glass.GetSnapTransform(1).position + new Vector3(0, -0.4f));
        EngineHost.Run(3f);
        Assert.True(berry == null && horn == null);             // colour and kind are poured in, not kept
        var potion = Assert.IsType<MagicLiquidParameters>(flask.GetLiquidParameters());
        // Color 1 comes from the berry and Type 0 from the horn; the flask fills to 100.
        Assert.Equal(1, potion.Color);
        Assert.Equal(0, potion.Type);
        Assert.Equal(100, flask.GetLiquidFillRate());

        // The feet are recorded before drinking, for comparing the ant's x.
        var feet = boy.transform.position;
        Drink(flask, boy);
        Assert.Equal(0, flask.GetLiquidFillRate());
        EngineHost.Run(3f);

        CareWorld.NoErrors();
        Assert.True(boy == null);
        var ant = Object.FindObjectOfType<MagicAnimalCharacter>();
        Assert.StartsWith("Magic_Ant", ant.name);
        Assert.Equal(feet.x, ant.transform.position.x, 2);
        // The animal's data keeps the prefab it came from and its head name.
        Assert.Equal("Boy", ant.GetData().OldPrefab);
        Assert.Equal("Head_Boy", ant.GetData().HeadName);
        Assert.Equal(Color.blue, ant.transform.Find("Body").GetComponent<MeshRenderer>().sharedMaterial.color);
        Assert.Equal(ShadowColors[1], ant.transform.Find("Shadow").GetComponent<MeshRenderer>().sharedMaterial.color);
    }

    [Fact]
    public void J19_GlassKeepsOneOfEachIngredient_PartsStayInItUntilTakenOut_AndItsMixIsSaved()
    {
        MagicGlassSH glass = null;
        LiquidContainer flask = null;
        MagicIngradient blue = null, white = null, ears = null, ears2 = null;
        CareWorld.Build(() =>
        {
            MagicWorld();
            glass = PotionTable(out flask);
            blue = Ingredient("Blue", new Vector3(0, 0.5f), MagicIngradientType.Color, 1);
            white = Ingredient("White", new Vector3(1.5f, 0.5f), MagicIngradientType.Color, 0);
            ears = Ingredient("Ears", new Vector3(-1.5f, 0.5f), MagicIngradientType.Ears, 2);
            ears2 = Ingredient("LongEars", new Vector3(6, 0.5f), MagicIngradientType.Ears, 3);
        });
        var pot = GameObject.Find("Pot").GetComponent<MagicPotSnapperHolder>();
        pot.Snap(flask.GetComponent<Snapper>());
        // Each drop aims 0.4 below Place1.
        var into = glass.GetSnapTransform(1).position + new Vector3(0, -0.4f);
        // Runs 3 s and then reads the flask's magic parameters.
        MagicLiquidParameters Mix() { EngineHost.Run(3f); return (MagicLiquidParameters)flask.GetLiquidParameters(); }

        foreach (var i in new[] { blue, white, ears }) CareWorld.Drag(i.transform.position, into);
        var mix = Mix();
        // Blue (1) then white (0) were poured in, and the later 0 is kept.
        Assert.Equal(0, mix.Color);                             // the later colour wins
        Assert.Equal(2, mix.Ears);
        Assert.Same(glass, ears.GetComponent<Snapper>().GetSnapperHolder());   // a part stays in the glass

        CareWorld.Drag(ears2.transform.position, into);
        Assert.Equal(3, Mix().Ears);
        Assert.True(ears == null);                              // one part of a kind: the older one goes

        // The saved state has LongEars in it. Taking the part out gives Ears -1; ApplyState plus
        // RefreshSnaped restore 3 and the colour 0.
        var saved = glass.GetState();
        CareWorld.Drag(ears2.transform.position, new Vector3(6, 1));        // taken out: the part leaves the mix
        Assert.Equal(-1, Mix().Ears);
        glass.ApplyState(saved);
        pot.RefreshSnaped();
        Assert.Equal(3, Mix().Ears);
        Assert.Equal(0, Mix().Color);
        CareWorld.Drag(ears2.transform.position, into);         // put back alone: at the front again, no gaps left by the poured colours
        Mix();
        Assert.Equal(0f, ears2.transform.parent.localPosition.z);
        CareWorld.NoErrors();
    }

    [Fact]
    public void J19_MagicAnimal_KeepsTheBoysClothesAndHead_AClearPotionTurnsItBack()
    {
        Character boy = null;
        LiquidContainer flask = null;
        CareWorld.Build(() =>
        {
            // The wardrobe is built first, so clothes id 1 exists for the boy.
            CareTests.Wardrobe();
            boy = MagicWorld();
            PotionTable(out flask);
        });
        // The boy wears clothes id 1, and the ant and the boy made back from it both keep that id.
        boy.GetComponent<CharacterClothes>().ApplyClothes(1, true);
        flask.Fill(100, Color.white, new MagicLiquidParameters());   // a clear potion (no kind) does nothing to a boy
        Drink(flask, boy);
        EngineHost.Run(3f);
        // After the clear potion the boy is still there.
        Assert.True(boy != null);

        // Type 0 makes the ant; Color 1 colours its horns with SproutColors[1].
        var potion = new MagicLiquidParameters { Type = 0, Color = 1, Head = 0 };
        flask.Fill(100, Color.blue, potion);
        Drink(flask, boy);
        EngineHost.Run(3f);
        var ant = Object.FindObjectOfType<MagicAnimalCharacter>();
        Assert.Equal(1, ant.GetData().Clothes);
        // Converting with the potion it already has returns null.
        Assert.Null(ant.DoConvertToMagicAnimalIfPossible(potion));   // the same potion again changes nothing
        var horn = ant.transform.Find("Head/Horns").GetComponentInChildren<MagicAnimalSproutRoot>();
        Assert.Equal(SproutColors[1], horn.transform.Find("Skin").GetComponent<MeshRenderer>().sharedMaterial.color);

        flask.Fill(100, Color.white, new MagicLiquidParameters());   // the clear potion turns a magic animal back
        // The ant has its own Drinker from Drinking, so Drink works on it too.
        Drink(flask, ant);
        EngineHost.Run(3f);

        CareWorld.NoErrors();
        Assert.True(ant == null);
        var back = Object.FindObjectOfType<Character>();
        // The animal is gone, replaced by a character named like "Boy", still in clothes 1.
        Assert.StartsWith("Boy", back.name);
        Assert.Equal(1, back.GetComponent<CharacterClothes>().GetClothesId());
    }
}
