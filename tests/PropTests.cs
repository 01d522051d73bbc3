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
        foreach (Diamond.DiamondColors c in Enum.GetValues(typeof(Diamond.DiamondColors)))
            for (int n = 1; n <= Diamond.Size_Count; n++)
                Resources.Register("DiamondShapes/Diamond_" + n + "_" + c, EngineHost.CreatePrefab("Diamond_" + n + "_" + c));
        var d = EngineHost.CreatePrefab("Diamond");
        d.AddComponent<DiamondBehaviourModel>();
        Add<DynamicObject>(d, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        d.AddComponent<DynamicPosition>();
        Add<Snapper>(d, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        Body(d, "Click", PhysicsBodyType.Click, Vector2.one * 0.5f);
        Add<Diamond>(d, "m_Scale", Obj("Scale", d.transform).transform, "m_InitialScale", 1f);
        return d;
    }

    /// <summary>A rock with four stone pieces and three crystals over a fall area, hit through its MineHitTarget.</summary>
    static RocksSplitting Rock(Vector3 at, out GameObject[] rocks, out GameObject[] crystals)
    {
        var go = Obj("Rock", Floors[0]);
        go.transform.position = at;
        rocks = Enumerable.Range(0, 4).Select(i => Obj("Stone" + i, go.transform)).ToArray();
        crystals = Enumerable.Range(0, 3).Select(i => Obj("Crystal" + i, go.transform)).ToArray();
        var creator = Add<CrystalsIC>(Obj("Crystals", go.transform), "m_PossibleObjectsToCreate", new List<GameObject> { DiamondPrefab() });
        var fall = Pieces.Circle("FallPlace", go.transform, at + new Vector3(2, -1.5f, 0), 0.5f, PhysicsBodyType.Others);
        var rock = Add<RocksSplitting>(go, "m_RushParticles", ParticleType.RockShards, "m_RushRockAudio", new SoundType("RushRock"),
            "m_RushCrystalAudio", new SoundType("RushCrystal"), "m_RockRushAnimation", Pieces.Anim(Obj("RockRush", go.transform), "RockRush"),
            "m_CrystalRushAnimation", Pieces.Anim(Obj("CrystalRush", go.transform), "CrystalRush"),
            "m_RushEffectPositionTransform", go.transform, "m_SplitParticle", ParticleType.RockShards, "m_CrystalColor", Diamond.DiamondColors.Green,
            "m_Rocks", rocks, "m_Crystals", crystals, "m_Creator", creator, "m_FallPlace", fall,
            "m_ClickZone", Body(go, "ClickZone", PhysicsBodyType.Click, new Vector2(2, 2)),
            "m_DynamicZone", Body(go, "DynamicZone", PhysicsBodyType.DynamicInteraction, new Vector2(2, 2)));
        Add<MineHitTarget>(go, "m_Rock", rock);
        return rock;
    }

    [Fact]
    public void J26_PickHeldOnTheRockSwingsAndBreaksStonesThenCrystalsDropDiamonds()
    {
        GameObject[] rocks = null, crystals = null;
        Pieces.Build(r => Rock(new Vector3(4, 3, 0), out rocks, out crystals));
        var pick = Item("Pick", new Vector3(-2, 3, 0));
        var offset = Obj("Offset", pick.transform);
        var rotor = Obj("Rotor", offset.transform);
        Body(pick, "Edge", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.6f);
        Add<MineTool>(pick, "m_OffsetTransform", offset.transform, "m_RotorTransform", rotor.transform, "m_HitPosition", Obj("Tip", rotor.transform).transform);
        EngineHost.Step();

        Drag(new Vector3(-2, 3), new Vector3(4, 3.6f), lift: false);
        EngineHost.Run(4f);
        Assert.All(rocks, s => Assert.False(s.activeSelf));          // four hits knock the stones off
        EngineHost.Run(10f);
        var diamonds = UnityEngine.Object.FindObjectsOfType<Diamond>();
        Assert.NotEmpty(diamonds);
        Assert.All(diamonds, d => Assert.Equal(Diamond.DiamondColors.Green, d.GetColor()));
        Assert.All(diamonds, d => Assert.Equal(Diamond.DiamondSize.Small, d.GetSize()));
        Assert.True(diamonds.Length >= 3);
        Assert.False(crystals[0].activeSelf, "the first crystal breaks away from the fourth diamond on");
        Assert.True(crystals[2].activeSelf);
        Input.SetTouch(0, Screen(new Vector3(4, 3.6f)), TouchPhase.Ended);
        EngineHost.Run(3f);
        Assert.All(diamonds, d => Assert.Equal("IdleGround", Model(d.gameObject)));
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
            anim = Add<CannonAnimator>(Obj("Animator", go.transform), "m_Animator", go.AddComponent<Animator>(), "m_Particles", new List<Transform>());
            cannon = Add<Cannon>(go, "m_Animator", anim, "m_ProjectilesNames", new List<string> { "Ball" });
            Set(anim, "m_Cannon", cannon);
            Body(go, "Trigger", PhysicsBodyType.DynamicInteraction, new Vector2(2, 2));
        });
        GameObject a = Item("Ball", new Vector3(-4, 3, 0)), b = Item("Ball", new Vector3(-1, 3, 0));
        foreach (var ball in new[] { a, b }) Body(ball, "Edge", PhysicsBodyType.DynamicInteraction, Vector2.one * 0.5f);
        EngineHost.Step();

        Drag(new Vector3(-4, 3), new Vector3(4.6f, 3.6f), finger: 0, lift: false);
        Assert.True(anim.IsReadyToFire());
        Drag(new Vector3(-1, 3), new Vector3(5.4f, 3.6f), finger: 1, lift: false);
        System.IO.File.WriteAllText("/tmp/pj.log", Get<HashSet<PhysicsBody>>(cannon, "m_Bodies").Count + " " + a.transform.position + b.transform.position + Model(b) + anim.IsReadyToFire());
        Drag(new Vector3(4.6f, 3.6f), new Vector3(-3, 3.6f), finger: 0, lift: false);   // the first ball is taken out again
        Assert.True(anim.IsReadyToFire(), "the second ball is still in the barrel");
        Drag(new Vector3(5.4f, 3.6f), new Vector3(-6, 3.6f), finger: 1, lift: false);
        Assert.False(anim.IsReadyToFire());
        Assert.Empty(Errors);
    }
}
