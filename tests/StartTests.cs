using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class StartTests
{
    [Fact]
    public void J03_StartManager_TellsFirstLaunchFromNewVersion()
    {
        TestHost.Boot();
        var first = TestHost.Make<StartManager>();
        EngineHost.Step();
        Assert.True(first.IsFirstTime());
        Assert.False(first.IsNewVersion());
        Assert.Equal(Application.version, PlayerPrefs.GetString("ApplicationVersion"));
    }

    readonly ITestOutputHelper m_Out;
    public StartTests(ITestOutputHelper o) { m_Out = o; }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J03_App_GoesFromInitialState_ToIntroOrDefaultWorld(bool intro)
    {
        FlowScene.Boot(intro);
        FlowScene.StepUntil(() => false, 200);
        foreach (var l in FlowScene.Log) m_Out.WriteLine(l);
        if (intro)
        {
            Assert.IsType<IntroState>(StateManager.Instance.GetState());
        }
        else
        {
            Assert.IsType<GamePlayState>(StateManager.Instance.GetState());
            Assert.Equal("Pandora", World.Instance.GetWorld());
        }
    }
}
