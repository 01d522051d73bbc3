// J29 (ads through JalreTroControl and the AdUnion SDK) and J30 (analytics and SDK logs).
using System;
using System.Collections.Generic;
using System.Linq;
using AdUnion;
using JalreTro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SdkTests;

/// <summary>
/// Each case either boots a bare host and wires the ads object itself through Ads(), or boots the
/// full flow into a world; view counts on the SDK's root layout are always compared with a baseline
/// taken in the same case, because that layout outlives a single case.
/// </summary>
public class AdsTests
{
    /// <summary>
    /// Matches whole lines only, so a line with any prefix is not counted; that is why
    /// FlowScene.Log entries, which carry a "Log: " prefix, are matched with EndsWith instead.
    /// </summary>
    static int Count(List<string> logs, string line) { return logs.FindAll(l => l == line).Count; }

    /// <summary>Ad views on the Android root layout.</summary>
    static int AdViews() { return AdUnionContext.GetInstance().GetRootLayout().Call<int>("getChildCount"); }

    /// <summary>
    /// Builds one ad component on a new object named after T, with a placement whose id is the
    /// enum's name, e.g. BannerAD gives placement_id "BannerAD"; a null parent leaves the object at
    /// the scene root, as the native-ad case uses it.
    /// </summary>
    static GameObject Ad<T>(Transform parent, jalreTroType type) where T : global::JalreTro.JalreTro
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        go.AddComponent<T>().pAdPlacement = new AdPlacement { name = type, placement_id = type.ToString() };
        return go;
    }

    /// <summary>The ads object of the scene, its inspector fields set before it wakes; the SDK state of earlier tests cleared.</summary>
    static JalreTroControl Ads()
    {
        // These statics live for the whole process, so the init flag, the one-shot banner and
        // reward callbacks, the auth event and the cached stage stack are cleared to give every
        // new control the same starting SDK state.
        JalreTroInit.InitADSDKFlag = false;
        JalreTroInit.InitADSDKFlagCallBack = null;
        AlvitroBannerAd.OnAuBannerAdListenerProxy.BannerCallbackOnceAction = null;
        AlvitroBannerAd.OnAuBannerAdListenerProxy.BannerFailCallbackOnceAction = null;
        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback = null;
        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCloseCallback = null;
        ValraDex.AlvitroHelper.AuthEvent = null;
        alvitroLog.cacheLogStack.Clear();

        // The root stays inactive while it is wired, so the control and its children wake only
        // after every reference below has been set.
        var root = new GameObject("JalreTroControl");
        root.SetActive(false);
        var t = root.transform;
        var init = new GameObject("JalreTroInit");
        init.transform.SetParent(t, false);
        var control = root.AddComponent<JalreTroControl>();
        // Fields are named by string here, so each name must match the field declared on
        // JalreTroControl.
        Scenes.Set(control, "alvitroInitad", init.AddComponent<JalreTroInit>());
        Scenes.Set(control, "alvitroBannerAd", Ad<AlvitroBannerAd>(t, jalreTroType.BannerAD));
        Scenes.Set(control, "alvitroRewardAd", Ad<AlvitroRewardAd>(t, jalreTroType.RewardAD));
        Scenes.Set(control, "alvitroOpenAd", Ad<AlvitroOpenAd>(t, jalreTroType.OpenAD));
        Scenes.Set(control, "alvitroInterstitalAD", Ad<AlvitroInterstitalAD>(t, jalreTroType.InterstitalAD));
        // The three UI objects start hidden; the cases read their activeSelf to see whether the
        // control showed or hid them.
        foreach (var ui in new[] { "NetworkErrorGo", "RewardAdUI", "BannerAdUI" })
        {
            var go = new GameObject(ui);
            go.transform.SetParent(t, false);
            go.SetActive(false);
            Scenes.Set(control, ui, go);
        }
        // Activating the root wakes the control and all its children together, with the wiring
        // already complete.
        root.SetActive(true);
        return control;
    }

    [Fact]
    public void J29_JalreTroControl_InitsSdkAndShowsThenClosesBanner()
    {
        TestHost.Boot();
        var logs = Logs();
        var control = Ads();
        // Two frames give the init object time to start and the SDK's reply, which arrives on a
        // later frame, time to set the init flag.
        Steps(2);
        Assert.True(JalreTroInit.InitADSDKFlag);
        // Taken after init because earlier cases may have left views on the shared layout.
        int before = AdViews();
        control.LoadBannerAd();
        Steps(5);
        // One extra child view on the layout means the banner was attached, and showing it also
        // sends the ad_view JSON to the SDK.
        Assert.Equal(before + 1, AdViews());
        Assert.True(control.BannerAdUI.activeSelf);
        Assert.Contains("[AlvitroSDK] log {\"ad_view\":\"1\",\"log_type\":\"ad\"}", logs);
        // Closing hides the banner UI and detaches its view, bringing the count back to the
        // baseline.
        control.CloseBannerAd();
        Steps(2);
        Assert.False(control.BannerAdUI.activeSelf);
        Assert.Equal(before, AdViews());
    }

    // The world's AlvitroBannerShow asks for the banner; a second load replaces it, and leaving the world closes the one on screen.
    [Fact]
    public void J29_AWorldShowsTheBanner_AndLeavingItClosesIt_AfterASecondLoadToo()
    {
        int before = AdViews();     // the SDK's layout lives on from earlier tests
        FlowScene.BootIntoWorld();
        var control = JalreTroControl.Instance;
        // The world requests the banner on its own here; nothing calls LoadBannerAd before this
        // wait.
        Assert.True(FlowScene.StepUntil(() => control.BannerAdUI.activeSelf, 10));
        Steps(5);
        Assert.Equal(before + 1, AdViews());
        control.LoadBannerAd();
        Steps(5);
        // Still one extra view after a second load, so the new banner replaced the old one instead
        // of stacking on it.
        Assert.Equal(before + 1, AdViews());
        FlowScene.Back();
        // Leaving is complete once the state is the map and the Pandora scene is unloaded; only
        // then is the banner expected to be gone.
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateFromGameplay && !SceneManager.GetSceneByName("Pandora").isLoaded));
        Steps(2);
        Assert.False(control.BannerAdUI.activeSelf);
        Assert.Equal(before, AdViews());
    }

    [Fact]
    public void OpenAdShowsAndCloses_InterstitialsAtMostOncePerMinute()
    {
        TestHost.Boot();
        var logs = Logs();
        var control = Ads();
        Steps(2);
        // The open ad is shown once after its load, and is expected to report its close within the
        // following 3.1 seconds.
        control.LoadOpenAd();
        Steps(4);
        Assert.Equal(1, Count(logs, "AdUnion: Splash shown"));
        EngineHost.Run(3.1f);
        Assert.Equal(1, Count(logs, "AdUnion: Splash closed"));

        // Two loads four frames apart show only one interstitial, because the second falls within
        // the minute after the first.
        control.LoadInterstitalAD();
        Steps(4);
        control.LoadInterstitalAD();
        Steps(4);
        Assert.Equal(1, Count(logs, "AdUnion: Interstitial shown"));
        // Backdating the stored time by 61 seconds, e.g. now 1000 stores "939", puts the last show
        // more than a minute back, so the next load shows again.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        PlayerPrefs.SetString("alvitroCountDownTime", (now - 61).ToString());
        control.LoadInterstitalAD();
        Steps(4);
        Assert.Equal(2, Count(logs, "AdUnion: Interstitial shown"));
        // With false the load shows even though an interstitial was shown moments before, making
        // three in all.
        control.LoadInterstitalAD(false);
        Steps(4);
        Assert.Equal(3, Count(logs, "AdUnion: Interstitial shown"));
        // Each of the three interstitials reports its close after the wait.
        EngineHost.Run(3.1f);
        Assert.Equal(3, Count(logs, "AdUnion: Interstitial closed"));
    }

    [Fact]
    public void J29_Player_TheFirstPacedInterstitial_LoadsAndShows()
    {
        FlowScene.BootIntoWorld();
        JalreTroControl.Instance.LoadInterstitalAD();                  // as placing a picked character asks for one
        Steps(4);
        // FlowScene.Log lines carry a prefix, hence EndsWith.
        Assert.Contains(FlowScene.Log, l => l.EndsWith("AdUnion: Interstitial shown"));
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void Offline_ShowsNetworkErrorForThreeSecondsAndRequestsNoAd()
    {
        TestHost.Boot();
        var logs = Logs();
        var control = Ads();
        Steps(2);
        // Reachability is cut after init, so both the open ad and the reward UI meet the offline
        // case.
        Application.SetInternetReachability(NetworkReachability.NotReachable);
        control.LoadOpenAd();
        control.ShowRewardAdUI();
        // The error object is expected at once, before any frame runs, and the reward UI stays
        // hidden.
        Assert.True(control.NetworkErrorGo.activeSelf);
        Assert.False(control.RewardAdUI.activeSelf);
        // 2.9 seconds then 0.2 more bracket the three-second limit: still shown just before it,
        // hidden just after.
        EngineHost.Run(2.9f);
        Assert.True(control.NetworkErrorGo.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(control.NetworkErrorGo.activeSelf);
        // No splash or reward video line at all, so neither ad was requested while offline.
        Assert.DoesNotContain(logs, l => l.StartsWith("AdUnion: Splash") || l.StartsWith("AdUnion: RewardVideo"));
    }

    [Fact]
    public void RewardVideo_HasNoAdSoNothingIsGranted()
    {
        TestHost.Boot();
        var errors = new List<string>();
        // errors is filled through Logs and must stay empty to the end.
        var logs = Logs(errors);
        var control = Ads();
        Steps(2);
        bool granted = false;
        // The registered action is the only way granted becomes true, so it staying false means no
        // reward was handed out.
        control.RewardAdRegisterAction(() => granted = true);
        control.ShowRewardAdUI();
        Assert.True(control.RewardAdUI.activeSelf);
        // Opening the reward UI logs ad_tcview; the load request that follows logs ad_tcclick.
        Assert.Contains("[AlvitroSDK] log {\"ad_tcview\":\"1\",\"log_type\":\"ad\"}", logs);
        Steps(3);
        control.LoadRewardAd();
        Assert.Contains("[AlvitroSDK] log {\"ad_tcclick\":\"1\",\"log_type\":\"ad\"}", logs);
        EngineHost.Run(4f);
        // With no ad available the failure is logged twice within four seconds, and the action is
        // still not run.
        Assert.Equal(2, Count(logs, "AdUnion: RewardVideo failed:no ad available"));
        Assert.False(granted);
        control.CloseRewardAdUI();
        Assert.False(control.RewardAdUI.activeSelf);
        // Loading and showing directly, without the UI, grants nothing either.
        control.LoadRewardAdAndShowAd();
        Assert.False(granted);
        Assert.Empty(errors);
    }

    [Fact]
    public void NativeAd_ShowsAndClosesItselfAfterItsTimer()
    {
        TestHost.Boot();
        // The native ad sits at the scene root; one frame lets it start before it is shown.
        var native = Ad<AlvitroNativeAD>(null, jalreTroType.InterstitalAD).GetComponent<AlvitroNativeAD>();
        EngineHost.Step();
        int before = AdViews();
        native.ShowJalreTro();
        Steps(4);
        Assert.Equal(before + 1, AdViews());
        // Still attached at 4.5 seconds and gone by 5.1, so its own timer closes it between those
        // two times.
        EngineHost.Run(4.5f);
        Assert.Equal(before + 1, AdViews());
        EngineHost.Run(0.6f);
        Assert.Equal(before, AdViews());
    }

    // ---- J30 ----

    static string Stage(string name, string action)
    {
        // The SDK line expected for a stage log, with order always "0"; in the sequences below
        // action "0" marks entering a stage and "1" leaving it.
        return "[AlvitroSDK] log {\"order\":\"0\",\"stage_name\":\"" + name + "\",\"stage_action\":\"" + action + "\",\"log_type\":\"stage_stay\"}";
    }

    [Fact]
    public void J30_alvitroLog_StageLogReachesSdkAsJson()
    {
        TestHost.Boot();
        var logs = Logs();
        // The returned control is not used; the call matters for the SDK reset and the cleared
        // stage stack.
        Ads();
        EngineHost.Step();
        alvitroLog.LevelLog("Map", "0");
        Assert.Contains(Stage("Map", "0"), logs);
    }

    [Fact]
    public void alvitroLog_StackIsAtMostTwoDeep_AndEndReopensOuterStage()
    {
        TestHost.Boot();
        var logs = Logs();
        var control = Ads();
        Steps(2);
        // Opening a stage hides the reward UI if it is showing.
        control.RewardAdUI.SetActive(true);
        alvitroLog.LevelLog("Map", "0");
        Assert.False(control.RewardAdUI.activeSelf);
        // Island first closes Map ("1") and then opens; Extra logs nothing, because two stages are
        // already stacked.
        alvitroLog.LevelLog("Island", "0");
        alvitroLog.LevelLog("Extra", "0");
        Assert.Equal(new[] { Stage("Map", "0"), Stage("Map", "1"), Stage("Island", "0") }, logs.FindAll(l => l.StartsWith("[AlvitroSDK] log") && l.Contains("stage_stay")));
        logs.Clear();
        // Ending the top stage closes Island and reopens Map, and a few frames later exactly one
        // splash ad shows.
        alvitroLog.LogStageEnd();
        Steps(4);
        Assert.Equal(new[] { Stage("Island", "1"), Stage("Map", "0") }, logs.FindAll(l => l.StartsWith("[AlvitroSDK] log") && l.Contains("stage_stay")));
        Assert.Equal(1, Count(logs, "AdUnion: Splash shown"));
        logs.Clear();
        // With true, opening Floor does not close Map and ending Floor does not reopen it; the
        // next end closes Map, the last end finds the stack empty and logs nothing, and no splash
        // shows in this whole sequence.
        alvitroLog.LevelLog("Floor", "0", true);
        alvitroLog.LogStageEnd(true);
        alvitroLog.LogStageEnd();
        alvitroLog.LogStageEnd();
        Steps(4);
        Assert.Equal(new[] { Stage("Floor", "0"), Stage("Floor", "1"), Stage("Map", "1") }, logs.FindAll(l => l.StartsWith("[AlvitroSDK] log") && l.Contains("stage_stay")));
        Assert.Equal(0, Count(logs, "AdUnion: Splash shown"));
    }

    /// <summary>
    /// Both the map state and the map camera's user-drag mover must be in place before the map
    /// counts as reached.
    /// </summary>
    static bool OnMap() => StateManager.Instance.GetState() is MapStateFromGameplay && MapCameraControll.Instance != null
        && MapCameraControll.Instance.GetComponent<CameraMoverBase>() is MapCameraUserDragMover;

    // The back key ends the level's stage once, as the map button does: the map's stage opens again and the next level logs.
    [Fact]
    public void J30_BackKeyFromAWorld_EndsItsStageOnce_SoTheNextLevelLogsItsStage()
    {
        FlowTests.EnterLevel();
        FlowScene.Back();
        Assert.True(FlowScene.StepUntil(OnMap));
        // After backing out of the level, only the map's stage is left on the stack.
        Assert.Equal(new[] { "51" }, alvitroLog.cacheLogStack.Select(l => l.stage_name));
        FlowScene.Tap(MapCameraControll.Instance.GetCamera(), MapStartComponent.Instance.transform.Find("Island0/Level").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        // A second open log for stage 01 shows that the level logged its stage again after the
        // earlier back.
        Assert.Equal(2, FlowScene.Log.Count(l => l == "Log: " + Stage("01", "0")));
        FlowScene.Back();
        Assert.True(FlowScene.StepUntil(OnMap));
        // Back from the map goes to the intro state and leaves the stage stack empty.
        FlowScene.Back();
        Assert.IsType<IntroState>(StateManager.Instance.GetState());
        Assert.Empty(alvitroLog.cacheLogStack);
    }

    [Fact]
    public void JalreTroLog_AdLogsSendTheirJsonUnderTheirOwnName()
    {
        TestHost.Boot();
        var logs = Logs();
        JalreTroLog.AdViewLog();
        JalreTroLog.AdClickLog();
        JalreTroLog.RewardAdViewLog();
        JalreTroLog.RewardAdClickLog();
        // Each helper sends its JSON to the SDK, in the order called.
        Assert.Equal(new[] { "[AlvitroSDK] log {\"ad_view\":\"1\",\"log_type\":\"ad\"}", "[AlvitroSDK] log {\"ad_click\":\"1\",\"log_type\":\"ad\"}",
            "[AlvitroSDK] log {\"ad_tcview\":\"1\",\"log_type\":\"ad\"}", "[AlvitroSDK] log {\"ad_tcclick\":\"1\",\"log_type\":\"ad\"}" },
            logs.FindAll(l => l.StartsWith("[AlvitroSDK] log")));
        // Each helper also writes a coloured console line with its own name, key and value.
        Assert.Equal(new[] { "<color=darkblue> jalreTroViewLog :ad_view:1</color>", "<color=darkblue> jalreTroClickLog :ad_click:1</color>",
            "<color=darkblue> alvitroRewardAdViewLog :ad_tcview:1</color>", "<color=darkblue> alvitroRewardAdClickLog :ad_tcclick:1</color>" },
            logs.FindAll(l => l.StartsWith("<color=darkblue>")));
    }

    // ---- AnalyticsManager ----

    static App MainApp(bool services)
    {
        // The app is built inactive so Services is set before it wakes.
        var go = new GameObject("App");
        go.SetActive(false);
        var app = go.AddComponent<App>();
        app.Services = services;
        go.SetActive(true);
        return app;
    }

    [Fact]
    public void Analytics_ScreenZoneTimeIsSentWhenTheAppLosesFocus()
    {
        TestHost.Boot();
        var logs = Logs();
        // An empty scene is registered under the world's name, and setting that world records it
        // as a Crashlytics key.
        EngineHost.RegisterScene("Pandora", () => { });
        MainApp(true);
        TestHost.Make<AnalyticsManager>();
        TestHost.Make<World>().SetWorld("Pandora");
        Assert.Contains("[Crashlytics] key World=Pandora", logs);

        var cameraGo = new GameObject("GameCamera");
        cameraGo.transform.position = new Vector3(0, 0, -10);
        cameraGo.AddComponent<Camera>();
        // The manager stays inactive until its camera and layer mask are set; ~0 lets every layer
        // hit the zone.
        var zones = new GameObject("AnalyticsScreenZonesManager");
        zones.SetActive(false);
        var manager = zones.AddComponent<AnalyticsScreenZonesManager>();
        manager.GameCamera = cameraGo;
        manager.Layer = ~0;
        zones.SetActive(true);
        var zone = new GameObject("Beach");
        // A 20 x 20 box around the origin, where the camera at (0,0,-10) is looking.
        zone.AddComponent<BoxCollider2D>().size = new Vector2(20, 20);
        zone.AddComponent<GamePlayZone>().zoneName = "Beach";

        EngineHost.Run(1.5f);
        EngineHost.Focus(false);
        var sent = logs.FindAll(l => l.StartsWith("[FirebaseAnalytics] event Zone"));
        Assert.Single(sent);
        // After 1.5 seconds of running, the reported time must lie between 0.9 and 1.1 seconds.
        Assert.StartsWith("[FirebaseAnalytics] event Zone name=Pandora-Beach time=", sent[0]);
        Assert.InRange(double.Parse(sent[0].Substring(sent[0].IndexOf("time=") + 5), System.Globalization.CultureInfo.InvariantCulture), 0.9, 1.1);
        // A second focus loss sends nothing new, because the zone time was already sent with the
        // first.
        EngineHost.Focus(false);
        Assert.Single(logs.FindAll(l => l.StartsWith("[FirebaseAnalytics] event Zone")));
    }

    // A zone seen in the player's world counts only while the world is there, not the seconds after on the map.
    [Fact]
    public void Analytics_ZoneTime_StopsWhenTheWorldIsLeft()
    {
        FlowScene.Boot(false);
        var logs = Logs();
        // Each time Pandora loads, a zones manager and a 1000 x 1000 beach on layer 8 are added;
        // the mask 1 << 8 hits that layer only.
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name != "Pandora") return;
            var managers = GameObject.Find("Managers").transform;
            var zones = FlowScene.Obj("AnalyticsScreenZonesManager", managers);
            zones.SetActive(false);
            FlowScene.Add<AnalyticsScreenZonesManager>(zones, "GameCamera", CameraControll.Instance.GetCamera().gameObject, "Layer", (LayerMask)(1 << 8));
            zones.SetActive(true);
            var beach = FlowScene.Add<BoxCollider2D>(FlowScene.Obj("Beach", managers), "size", new Vector2(1000, 1000)).gameObject;
            beach.layer = 8;
            beach.AddComponent<GamePlayZone>().zoneName = "Beach";
        };
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        // entered and left bracket the stay in the world; the five seconds run afterwards are
        // spent on the map.
        float entered = Time.time;
        EngineHost.Run(2f);
        FlowScene.Back();
        Assert.True(FlowScene.StepUntil(() => !SceneManager.GetSceneByName("Pandora").isLoaded));
        float left = Time.time;
        EngineHost.Run(5f);
        EngineHost.Focus(false);
        var sent = logs.Single(l => l.StartsWith("[FirebaseAnalytics] event Zone"));
        Assert.StartsWith("[FirebaseAnalytics] event Zone name=Pandora-Beach time=", sent);
        // The time must be at least 1.5 seconds and at most the time spent in the world, so the
        // seconds on the map are not counted.
        Assert.InRange(double.Parse(sent.Substring(sent.IndexOf("time=") + 5), System.Globalization.CultureInfo.InvariantCulture), 1.5, left - entered);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Analytics_EntryPointsReachTheService_DispatchOnlyWithServices(bool services)
    {
        TestHost.Boot();
        var logs = Logs();
        MainApp(services);
        var analytics = TestHost.Make<AnalyticsManager>();
        EngineHost.Step();
        // These three calls reach the services whatever the Services flag says.
        analytics.comLogEvent("Grown_ups_reading_opened");
        AnalyticsManager.LogException(new Exception("GravityManager result == null"), "Position 1");
        AnalyticsManager.LogActions("Down_Ball");
        // Ball is counted twice and sent as count=2; true sends Dragon as a Character; both are
        // sent on focus loss, and only when Services is on.
        analytics.objLogEvent("Ball", false);
        analytics.objLogEvent("Ball", false);
        analytics.objLogEvent("Dragon", true);
        EngineHost.Focus(false);
        Assert.Contains("[FirebaseAnalytics] event Grown_ups_reading_opened", logs);
        Assert.Contains("[Crashlytics] exception Exception: GravityManager result == null", logs);
        Assert.Contains("[Crashlytics] log Down_Ball", logs);
        Assert.Equal(services, logs.Contains("[FirebaseAnalytics] event Object name=Ball count=2"));
        Assert.Equal(services, logs.Contains("[FirebaseAnalytics] event Character name=Dragon count=1"));
    }
}
