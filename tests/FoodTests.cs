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
        Kind(LiquidContainerType.FoodSmallContainer, 0.3f, new[] { LiquidContainerType.Mouth }, new[] { LiquidContainerType.FoodBigContainer, LiquidContainerType.FoodSourceContainer }));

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
        CareWorld.Drag(jug.transform.position, over, release: false, hold: 90);
        Assert.Equal(-40f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);   // tilted towards the glass
        CareWorld.Touch(over, TouchPhase.Ended);
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Equal(100, glass.GetLiquidFillRate());
        Assert.Equal(85, jug.GetLiquidFillRate());
        var mix = glass.GetColor();
        Assert.True(mix.r > 0.3f && mix.b > 0.3f, "mixed " + mix);
        Assert.Equal(Color.red, jug.GetColor());
        Assert.Equal(0f, Mathf.DeltaAngle(0, jug.transform.Find("Rotator").localEulerAngles.z), 1);
    }
}
