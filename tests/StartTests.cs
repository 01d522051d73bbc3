// J03: app start (StartManager first launch / new build, App -> InitialState -> IntroState or the default world).
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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

    [Theory]
    [InlineData("", "1", true)]
    [InlineData("1.0", "1", true)]
    [InlineData("0.9", "1", false)]
    [InlineData("0.9", "2", true)]
    public void J03_NewBuild_WipesSaves_OnlyWhenTheirFormatIsOld(string storedBuild, string saveFormat, bool kept)
    {
        string data = FlowScene.Boot();
        if (storedBuild != "") PlayerPrefs.SetString("ApplicationVersion", storedBuild);
        foreach (var key in new[] { "Save_Pandora", "ProjectShare" })
            File.WriteAllText(Path.Combine(data, "keychain-" + key + ".dat"), "{\"Version\":\"" + saveFormat + "\"}");
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState));
        Assert.Equal(kept, File.Exists(Path.Combine(data, "keychain-Save_Pandora.dat")));
        Assert.Equal(kept, File.Exists(Path.Combine(data, "keychain-ProjectShare.dat")));
        Assert.Equal("1.0", PlayerPrefs.GetString("ApplicationVersion"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J03_App_GoesFromInitialState_ToIntroOrDefaultWorld(bool intro)
    {
        FlowScene.Boot(intro);
        if (intro)
        {
            Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState));
            Assert.True(Intro.Instance.transform.Find("Intro").gameObject.activeSelf);
            Assert.True(GuiPrefabsManager.Instance.Contains("Map") && GuiPrefabsManager.Instance.Contains("GrownUps"));
            Assert.True(FlowScene.StepUntil(() => !Fader.Instance.IsOn()));
        }
        else
        {
            Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
            Assert.Equal("Pandora", World.Instance.GetWorld());
            Assert.True(SceneManager.GetSceneByName("Pandora").isLoaded);
            Assert.False(GuiPrefabsManager.Instance.Contains("Intro"));
            Assert.True(FlowScene.StepUntil(() => !Fader.Instance.IsOn() && IngameAudio.Instance.GetVolume() == 1f));   // not covered, its sound in
        }
        Assert.True(FlowScene.NoExceptions);
    }
}
