// J04 (intro, map and levels) and J05 (back button), and FlowScene: the objects of the game's Main scene, of the world
// scenes and of the Map scene, as the scene files would hold them (inspector fields set before they wake).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

static class FlowScene
{
    public static readonly string[] Worlds = { "Pandora", "Valley" };
    public static readonly List<string> Log = new List<string>();
    public static GameObject BoxPrefab, GiftPrefab;

    /// <summary>Fresh engine; the first scene (the SDK overlay, which preloads Main) loads on the first Step.</summary>
    public static string Boot(bool intro = true, string data = null)
    {
        string fresh = TestHost.Boot();
        if (data != null) Application.SetPersistentDataPath(data);
        Log.Clear();
        alvitroLog.cacheLogStack.Clear();
        Application.logMessageReceived += (m, s, t) => Log.Add(t + ": " + m);
        RegisterPrefabs();
        EngineHost.RegisterScene("AlvitroIntro", BuildSdkOverlay, 0);
        EngineHost.RegisterScene("Main", () => BuildMain(intro), 1);
        foreach (var w in Worlds) { string n = w; EngineHost.RegisterScene(n, () => BuildWorld(n)); }
        EngineHost.RegisterScene("Map", BuildMap);
        SceneManager.LoadScene(0);
        return data ?? fresh;
    }

    /// <summary>Boots and runs until the state is in a loaded world (without intro: the default world).</summary>
    public static string BootIntoWorld(string data = null)
    {
        data = Boot(false, data);
        Assert.True(StepUntil(() => InWorld()));
        return data;
    }

    public static bool StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
        return done();
    }

    /// <summary>Playing in a loaded world (Unity's null check: instances of an earlier engine run count as gone).</summary>
    public static bool InWorld() => StateManager.Instance != null && StateManager.Instance.GetState() is GamePlayState
        && CameraControll.Instance != null && CameraControll.Instance.GetCamera().enabled;

    public static bool NoExceptions => !Log.Any(l => l.StartsWith("Exception"));

    // ---- build index 0: the SDK overlay, which plays the intro video and then opens the preloaded Main ----
    static void BuildSdkOverlay()
    {
        var root = Obj("AlvitroGlobal");
        root.tag = "alvitro";
        root.AddComponent<AudioSource>();
        var ui = Obj("ValraDexUI", root.transform, true);
        var endImage = Obj("EndOpImage", ui.transform, true, typeof(Image));
        endImage.SetActive(false);
        var purchase = Obj("PurchaseAll", ui.transform, true, typeof(Image), typeof(Button));
        purchase.SetActive(false);
        Add<ValraDex.AlvitroGlobal>(root, "valraDexUIRoot", ui, "_mIntroPlayer", Add<UnityEngine.Video.VideoPlayer>(root, "playOnAwake", false),
            "mainSceneNames", new[] { "Main" }, "PurchaseAll", purchase, "_mVideoRawImage", Obj("Video", ui.transform, true, typeof(RawImage)).GetComponent<RawImage>(),
            "camera", Add<Camera>(Obj("Camera", root.transform), "cullingMask", 1 << 5), "endOpImage", endImage.GetComponent<Image>());
    }

    // ---- Main: App and the managers under it ----
    static void BuildMain(bool intro)
    {
        var app = Obj("App");
        Add<App>(app, "PlayMode", true, "Intro", intro, "DynamicObjectsPool", true, "DefaultWorld", "Pandora",
            "AllWorldNames", Worlds.ToList(), "SaveFileVersion", "2", "FrameControl", true);
        var t = app.transform;
        // The registry first: it opens its store in Start, and StartManager's Start may already wipe saves through it.
        foreach (var type in new[] { typeof(RegistryManager), typeof(StateManager), typeof(StartManager), typeof(BackManager), typeof(World),
            typeof(FrameManager), typeof(AdvancedTime), typeof(GuiElementsManager), typeof(GuiDialogsManager), typeof(RecordingManager),
            typeof(InputProcess), typeof(IngameAudio), typeof(AnalyticsManager), typeof(AchievementManager), typeof(OptimizationManager),
            typeof(PrefabsManager) })
            Obj(type.Name, t).AddComponent(type);
        Add<HintsManager>(Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        Add<GlobalPrecacheManager>(Obj("GlobalPrecacheManager", t), "m_Sprites", new Sprite[0], "m_Textures", new Texture[0],
            "m_Prefabs", new GameObject[0], "m_DynamicObjects", new[] { BoxPrefab, GiftPrefab });
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", ScriptableObject.CreateInstance<DataSoundManager>(),
            "m_AudioShot", Prefab("AudioShot", typeof(AudioSource)));

        var gui = Obj("Gui", t, true);
        foreach (var n in new[] { "GrownUpsIcon", "BackPanel", "MapCleanPanel", "Intro", "Map" }) Obj(n, gui.transform, true);
        var services = Obj("Services", t);
        var guiCam = Add<Camera>(Obj("GuiCamera", t), "orthographic", true, "depth", 10f, "cullingMask", 1 << 5);
        Add<GlobalDestinationManager>(Obj("GlobalDestinationManager", t), "m_EventSystem", Add<EventSystem>(Obj("EventSystem", t)),
            "m_GuiCamera", guiCam, "m_ObjectPool", Obj("ObjectPool", t), "m_Services", services.transform, "m_Gui", gui.transform);
        Add<GuiPrefabsManager>(Obj("GuiPrefabsManager", t), "m_IntroParent", gui.transform.Find("Intro"), "m_MapParent", gui.transform.Find("Map"),
            "m_IslandParent", Obj("Island", gui.transform, true).transform);

        var back = Obj("BackWindow", gui.transform, true);
        var panel = Obj("Panel", back.transform, true);
        panel.SetActive(false);
        Add<BackWindow>(back, "m_CloseButton", Obj("Close", panel.transform, true, typeof(Button), typeof(BackButton)).GetComponent<Button>(),
            "m_ConfirmButton", Obj("Confirm", panel.transform, true, typeof(Button)).GetComponent<Button>(), "m_Panel", panel);

        // The arithmetic gate in front of the parents' content, beside its camera.
        var gate = Obj("KidLockRoot", services.transform);
        Obj("Camera", gate.transform, false, typeof(Camera));
        var kidLock = Obj("KidLock", gate.transform, true);
        for (int i = 1; i <= 9; i++) Path(kidLock, "Panel/" + i, typeof(Button));
        foreach (var p in new[] { "Panel/QuestionText", "Panel/AnswerText" }) Path(kidLock, p, typeof(Text));
        foreach (var p in new[] { "Panel/BackgroundBack", "Panel/Back" }) Path(kidLock, p, typeof(Button));
        Add<KidLock>(kidLock, "m_Questions", new[] { "3 x 4" }, "m_Answers", new[] { "12" }, "m_DeniedAnimation", kidLock.AddComponent<Animation>());

        var fader = Obj("Fader", t);
        Add<Fader>(fader, "m_Fader", Obj("Cover", fader.transform, false, typeof(MeshRenderer)).transform, "m_InitialyVisible", true, "m_Logo", new GameObject[0]);

        var ads = Obj("JalreTroControl");
        GameObject Hidden(string n) { var g = Obj(n, ads.transform, true); g.SetActive(false); return g; }
        Add<JalreTroControl>(ads, "alvitroInitad", Add<JalreTro.JalreTroInit>(Obj("Init", ads.transform)),
            "alvitroBannerAd", Obj("Banner", ads.transform), "alvitroRewardAd", Obj("Reward", ads.transform),
            "alvitroOpenAd", Obj("OpenAd", ads.transform, false, typeof(JalreTro.AlvitroNativeAD)), "alvitroInterstitalAD", Obj("Interstitial", ads.transform),
            "NetworkErrorGo", Hidden("NetworkError"), "RewardAdUI", Hidden("RewardAdUI"), "BannerAdUI", Hidden("BannerAdUI"));
    }

    // ---- a world scene: its content (two floors and the ship), camera, registries and world managers ----
    static void BuildWorld(string name)
    {
        var world = Obj(name).transform;
        var ship = Obj("Ship", world);
        Add<ShipDirection>(ship, "m_Direction", 1);
        ship.AddComponent<ShipMoving>();
        var root = Obj("Managers").transform;
        Add<DestinationManager>(Obj("DestinationManager", root), "m_GameWorldRoot", world, "m_GameWorldTransform", world, "m_Ship", ship.GetComponent<ShipMoving>(),
            "m_FloorDynamicObjects", new Transform[0], "m_DraggingFolder", Obj("Dragging", root).transform);
        Add<FloorsManager>(Obj("FloorsManager", root), "m_FloorTransforms", new[] { Obj("Floor0", world).transform, Obj("Floor1", world).transform },
            "m_MidFloorTransforms", new[] { Obj("Mid0", world).transform });
        var cc = Obj("CameraControll", root);
        var cam = Add<Camera>(Obj("Camera", cc.transform), "orthographic", true, "orthographicSize", 10f, "enabled", false);
        cam.transform.localPosition = new Vector3(0, 0, -50);
        Add<CameraFloorer>(cc, "m_FloorRects", new List<Rect> { new Rect(-50, 0, 100, 30), new Rect(-50, 40, 100, 30) });
        Add<CameraControll>(cc, "m_Camera", cam, "m_MoveSpeed", 1f, "m_ButtonsParent", Obj("Buttons", cc.transform).transform,
            "m_MomentalAutoRefreshTransforms", new Transform[0], "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        cc.AddComponent<CameraUserMover>();
        var reg = Obj("RegisterManager", root);
        foreach (var type in new[] { typeof(DynamicObjectsRegistrator), typeof(StaticObjectsRegistrator), typeof(AllObjectsRegistrator),
            typeof(ElevatorsRegistrator), typeof(RegisterManager) })
            reg.AddComponent(type);
        Add<TopsManager>(Obj("TopsManager", root), "m_Tops", new GameObject[0]);
        Add<AutoDestroyObjectsManager>(Obj("AutoDestroyObjectsManager", root), "m_ObjectCountOnFloor", 20, "m_MinObjectIdleTime", 5f);
        Add<ProjectPrecacheManager>(Obj("ProjectPrecacheManager", root), "m_Sprites", new Sprite[0], "m_Textures", new Texture[0],
            "m_Prefabs", new GameObject[0], "m_DynamicObjects", new GameObject[0]);
        Add<ProjectShareSaveManager>(Obj("ProjectShareSaveManager", root), "m_DestinationTransform", Obj("Shared", world).transform);
        var physics = Obj("PhysicsBroadphase", root);
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-100, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(100, 100, 0);
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 20, "DivisionsY", 15);
        var selection = Obj("CharacterSelection", root);
        selection.AddComponent<TweenPositionY_NoOrder>();
        Add<CharacterSelection>(selection, "m_DynamicRows", new DynamicCharSelectionBG[0]);
        var buttons = Obj("GameButtons", root);
        PhysicsBody Body(string n) { var b = Obj(n, buttons.transform); return Add<PhysicsBody>(b, "m_Root", b); }
        Add<GameButtonsAnimator>(buttons, "m_Selection", Obj("Selection", buttons.transform).transform, "m_Up", Obj("Up", buttons.transform).transform,
            "m_Down", Obj("Down", buttons.transform).transform, "m_UpPB", Body("UpBody"), "m_DownPB", Body("DownBody"));
    }

    // ---- the Map scene (loaded by MapLoader): islands with their level buttons and ship tracks, the ship and the map camera ----
    static void BuildMap()
    {
        var root = Obj("MapStart");
        var rig = Obj("MapCamera");
        rig.transform.localPosition = new Vector3(0, 40, -30);
        var cam = Add<Camera>(Obj("Camera", rig.transform), "fieldOfView", 65f, "depth", 1f);
        cam.transform.localEulerAngles = new Vector3(57, 0, 0);
        Add<MapCameraControll>(rig, "m_Camera", cam, "m_MoveSpeed", 60f);
        Add<MapInputProcess>(Obj("MapInput"));
        var mb = Obj("MapBack");
        Add<MapBack>(mb, "m_Home", Obj("Home", mb.transform, false, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
            "m_Back", Obj("Back", mb.transform, false, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        var ship = Obj("Ship", root.transform);
        Add<MapShip>(ship, "m_ShipTopWater", Obj("Water", ship.transform).transform, "m_ShipTopAir", Obj("Air", ship.transform).transform);
        for (int i = 0; i < Worlds.Length; i++)
        {
            var island = Obj("Island" + i, root.transform);
            island.transform.position = new Vector3(40 * i, 0, 0);
            Add<BoxCollider2D>(island, "size", new Vector2(16, 16));
            var paths = Obj("Paths", island.transform);
            for (int j = 0; j < Worlds.Length; j++)
            {
                var track = Obj("To" + j, paths.transform);
                for (int k = 0; k < 3; k++) Obj("P" + k, track.transform).transform.position = Vector3.Lerp(new Vector3(40 * i, 0, -5), new Vector3(40 * j, 0, -5), k / 2f);
                Add<MapTrack>(track, "m_ToProjectIndex", j);
            }
            Add<MapIslandButton>(island, "m_ProjectIndex", i, "m_ShipFloor", 1, "m_ShipX", 3f, "m_CenterTransform", island.transform,
                "m_ShipTransform", paths.transform, "m_ShipPaths", paths.transform);
            var level = Obj("Level", island.transform);
            level.transform.position = new Vector3(40 * i, 0, 6);
            Add<BoxCollider2D>(level, "size", new Vector2(4, 4));
            var o = Obj("O", level.transform, false, typeof(SpriteRenderer));
            Obj("L", o.transform, false, typeof(SpriteRenderer));
            Add<MapLevelButton>(level, "m_ProjectIndex", i, "m_Floor", 1, "m_Side", 2f, "m_UnlockKeys", i == 0 ? new string[0] : new[] { "Area" + i },
                "alvitroAreaID", i == 0 ? "" : "E");
        }
        Add<MapStartComponent>(root, "m_NormalPositionTransform", Obj("Normal", root.transform).transform,
            "m_IntroPositionTransform", Obj("IntroPos", root.transform).transform);
    }

    // ---- prefabs the game loads by name ----
    static void RegisterPrefabs()
    {
        BoxPrefab = Prefab("Box");
        Obj("Slot", BoxPrefab.transform);
        BoxPrefab.AddComponent<DynamicObject>();
        BoxPrefab.AddComponent<CompositorObjectcolor>();
        GiftPrefab = Prefab("Gift", typeof(DynamicObject));

        var intro = Prefab("Intro_Prefab", typeof(RectTransform));
        var screen = Obj("Intro", intro.transform, true);
        var play = Obj("Play", screen.transform, true, typeof(Button));
        Add<Intro>(intro, "m_Animator", screen.AddComponent<Animator>(), "m_Intro", screen, "m_PlayButton", play.GetComponent<Button>(),
            "m_IntroAudio", AudioClip.Create("IntroMusic", 44100, 1, 44100, false));
        Resources.Register("LargeDataPrefabs/Intro_Prefab", intro);

        var map = Prefab("Map_Prefab", typeof(RectTransform));
        var reload = Obj("ReloadPanel", map.transform, true, typeof(AudioSource));
        Add<ReloadPanel>(reload, "close", Obj("Close", reload.transform, true, typeof(Button)).GetComponent<Button>(),
            "reload", Obj("Reload", reload.transform, true, typeof(Button)).GetComponent<Button>(), "audioClip", AudioClip.Create("Tip", 44100, 1, 44100, false));
        Add<MapLoader>(map, "reloadPanel", reload.GetComponent<ReloadPanel>(), "m_OceanAudio", AudioClip.Create("Ocean", 44100, 1, 44100, false));
        Resources.Register("LargeDataPrefabs/Map_Prefab", map);

        var clean = Prefab("MapCleanPanel", typeof(RectTransform));
        var cleanPanel = Obj("Panel", clean.transform, true);
        cleanPanel.SetActive(false);
        Add<MapCleanDialog>(clean, "m_Panel", cleanPanel, "m_Animation", cleanPanel.AddComponent<Animation>());
        Resources.Register("LargeDataPrefabs/MapCleanPanel", clean);

        Resources.Register("LargeDataPrefabs/GrownUpsIcon", Prefab("GrownUpsIcon", typeof(RectTransform), typeof(GrownUpsIcon)));
        Resources.Register("LargeDataPrefabs/BackPanel", Prefab("BackPanel", typeof(RectTransform)));
        Resources.Register("LargeDataPrefabs/GrownUps", GrownUpsPrefab());
    }

    // The parents' panel, laid out as GrownUps looks its parts up.
    static GameObject GrownUpsPrefab()
    {
        var g = Prefab("GrownUps", typeof(RectTransform));
        Obj("Camera", g.transform, false, typeof(Camera));
        var panel = Path(g, "UI/Panel");
        Path(panel, "Back", typeof(Button));
        var slide = Path(panel, "Scroll View/SlideContent", typeof(RectTransform));
        foreach (var p in new[] { "Facebook/ButtonFacebook", "Instagram/ButtonInstagram", "Footer/Footer", "Settings/ButtonRestorePurchases" })
            Path(slide, p, typeof(Button));
        foreach (var p in new[] { "Settings/ButtonMusicToggle", "Settings/ButtonCameraToggle" }) Path(slide, p, typeof(Button), typeof(Animator));
        foreach (Transform c in slide.transform) c.gameObject.AddComponent<RectTransform>();
        g.AddComponent<GrownUps>();
        return g;
    }

    // ---- pointer: a tap on a world point through the finger, as the phone delivers it ----
    public static void Tap(Camera cam, Vector3 world)
    {
        Vector2 p = cam.WorldToScreenPoint(world);
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        Input.SetTouch(0, p, TouchPhase.Ended); EngineHost.Step();
    }

    public static void Back()
    {
        Input.SetKey(KeyCode.Escape, true); EngineHost.Step();
        Input.SetKey(KeyCode.Escape, false); EngineHost.Step();
    }

    // ---- building helpers ----
    public static GameObject Obj(string name, Transform parent = null, bool ui = false, params Type[] components)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static GameObject Path(GameObject root, string path, params Type[] components)
    {
        var t = root.transform;
        foreach (var part in path.Split('/')) t = t.Find(part) ?? Obj(part, t, true).transform;
        foreach (var c in components) if (t.GetComponent(c) == null) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields by name, as the scene file does before it wakes.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static void Set(object target, string name, object value)
    {
        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(name, f);
            if (field != null) { field.SetValue(target, value); return; }
            var prop = t.GetProperty(name, f);
            if (prop != null && prop.CanWrite) { prop.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}

public class FlowTests
{
    static Camera MapCamera => MapCameraControll.Instance.GetCamera();
    static CameraMoverBase MapMover => MapCameraControll.Instance != null ? MapCameraControll.Instance.GetComponent<CameraMoverBase>() : null;
    static Transform Island(int i) => MapStartComponent.Instance.transform.Find("Island" + i);

    // From the intro to the map, as the player taps play (with the given saves on the phone); the map ends in the drag mover.
    static string OpenMap(params string[] saves)
    {
        string data = FlowScene.Boot();
        foreach (var key in saves) System.IO.File.WriteAllText(System.IO.Path.Combine(data, "keychain-" + key + ".dat"), "{\"Version\":\"2\"}");
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState && MapStartComponent.Instance != null));
        ExecuteEvents.Click(Intro.Instance.transform.Find("Intro/Play").gameObject);
        Assert.True(FlowScene.StepUntil(() => MapMover is MapCameraUserDragMover));
        return data;
    }

    // ... then into the first island's level.
    static void EnterLevel()
    {
        OpenMap();
        FlowScene.Tap(MapCamera, Island(0).Find("Level").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
    }

    [Fact]
    public void J04_IntroPlay_Map_IslandTap_LevelTap_LoadsTheWorld()
    {
        OpenMap();
        Assert.IsType<MapStateFromIntro>(StateManager.Instance.GetState());
        FlowScene.Tap(MapCamera, Island(1).position);
        Assert.IsType<MapCameraIslandZoomInMover>(MapMover);
        Assert.True(FlowScene.StepUntil(() => MapCamera.fieldOfView == 38f));
        FlowScene.Tap(MapCamera, Island(0).Find("Level").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal("Pandora", World.Instance.GetWorld());
        Assert.True(SceneManager.GetSceneByName("Pandora").isLoaded);
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_LevelButtons_ShowTheLock_OnUnboughtAreas()
    {
        OpenMap();
        SpriteRenderer Open(int i) => Island(i).Find("Level/O").GetComponent<SpriteRenderer>();
        SpriteRenderer Locked(int i) => Island(i).Find("Level/O/L").GetComponent<SpriteRenderer>();
        Assert.True(Open(0).enabled && !Locked(0).enabled);
        Assert.True(!Open(1).enabled && Locked(1).enabled);
    }

    [Theory]
    [InlineData(60f, 0f)]
    [InlineData(0f, 60f)]
    public void J04_MapDrag_MovesTheCamera_AndGlidesOnAfterRelease(float dx, float dy)
    {
        OpenMap();
        Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector3 start = MapCamera.transform.localPosition;
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        for (int i = 1; i <= 5; i++) { Input.SetTouch(0, p + new Vector2(dx, dy) * i / 5f, TouchPhase.Moved); EngineHost.Step(); }
        Input.SetTouch(0, p + new Vector2(dx, dy), TouchPhase.Ended); EngineHost.Step();
        Vector3 released = MapCamera.transform.localPosition;
        EngineHost.Run(0.3f);
        Vector3 glided = MapCamera.transform.localPosition;
        Assert.True((released - start).magnitude > 1f);
        Assert.True((glided - released).magnitude > 0.5f);
        Assert.True(Vector3.Dot(glided - released, released - start) > 0);
    }

    [Fact]
    public void J04_ShipVoyage_SailsToTheTappedIsland_AndLandsInItsWorld()
    {
        EnterLevel();
        ((GamePlayState)StateManager.Instance.GetState()).OnShip();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateShip && MapStartComponent.Instance != null && MapStartComponent.Instance.IsShip()));
        Assert.True(FlowScene.StepUntil(() => MapMover is MapCameraUserDragMover));
        Assert.False(SceneManager.GetSceneByName("Pandora").isLoaded);
        Assert.True(Island(0).Find("Paths").gameObject.activeSelf);
        FlowScene.Tap(MapCamera, Island(1).position);
        Assert.IsType<MapCameraFollowShipMover>(MapMover);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal("Valley", World.Instance.GetWorld());
        Assert.True(SceneManager.GetSceneByName("Valley").isLoaded && SceneManager.GetSceneByName("Main").isLoaded);
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.Equal(3f, CameraControll.Instance.GetLocalPosition().x);
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_Reload_WaitsForTheTip_ThenWipesEverySave_AndShowsTheCleanDialog()
    {
        string data = OpenMap("Save_Pandora", "Save_Valley", "ProjectShare");
        Assert.True(GuiElementsManager.Instance.GetVisualState("MapReload"));
        MapLoader.Instance.OnReload();
        EngineHost.Step();
        var reload = MapLoader.Instance.reloadPanel.reload.gameObject;
        ExecuteEvents.Click(reload);
        Assert.True(new SaveLoadRoutineBase().HasSaves());
        EngineHost.Run(1.1f);
        ExecuteEvents.Click(reload);
        Assert.False(new SaveLoadRoutineBase().HasSaves());
        Assert.Empty(System.IO.Directory.GetFiles(data, "keychain-*"));
        Assert.True(MapCleanDialog.Instance.IsDialogOpened());
        Assert.False(MapLoader.Instance.reloadPanel.gameObject.activeSelf);
        Assert.False(GuiElementsManager.Instance.GetVisualState("MapReload"));
    }

    [Fact]
    public void J05_Escape_OnTheIntro_OpensTheSdkExitDialog()
    {
        FlowScene.Boot();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState));
        FlowScene.Back();
        Assert.Contains(FlowScene.Log, l => l.Contains("[AlvitroSDK] showExitDialog"));
        Assert.IsType<IntroState>(StateManager.Instance.GetState());
    }

    [Fact]
    public void J05_Escape_ClosesGrownUps_OrKidLock_BeforeAskingTheState()
    {
        FlowScene.Boot();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState));
        GrownUpsIcon.Instance.OpenGrownUps();
        EngineHost.Step();
        Assert.True(KidLock.Instance.IsOpened());
        FlowScene.Back();
        Assert.False(KidLock.Instance.IsOpened());

        GrownUpsIcon.Instance.OpenGrownUps();
        EngineHost.Step();
        foreach (var d in "12") ExecuteEvents.Click(KidLock.Instance.transform.Find("Panel/" + d).gameObject);
        Assert.True(GrownUps.Instance.IsOpened() && !KidLock.Instance.IsOpened());
        FlowScene.Back();
        Assert.False(GrownUps.Instance.IsOpened());
        Assert.DoesNotContain(FlowScene.Log, l => l.Contains("showExitDialog"));
        FlowScene.Back();
        Assert.Contains(FlowScene.Log, l => l.Contains("showExitDialog"));
    }

    [Fact]
    public void J05_Escape_WalksBack_FromTheWorld_ToTheMap_ToTheIntro()
    {
        EnterLevel();
        FlowScene.Back();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateFromGameplay && MapMover is MapCameraUserDragMover));
        Assert.False(SceneManager.GetSceneByName("Pandora").isLoaded);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "keychain-Save_Pandora.dat")));
        MapCleanDialog.Instance.ShowDialog(true);
        FlowScene.Back();
        Assert.False(MapCleanDialog.Instance.IsDialogOpened());
        FlowScene.Tap(MapCamera, Island(1).position);
        FlowScene.StepUntil(() => MapCamera.fieldOfView == 38f);
        FlowScene.Back();
        Assert.IsType<MapStateFromGameplay>(StateManager.Instance.GetState());
        Assert.True(FlowScene.StepUntil(() => MapMover is MapCameraUserDragMover));
        FlowScene.Back();
        Assert.IsType<IntroState>(StateManager.Instance.GetState());
        Assert.True(FlowScene.NoExceptions);
    }
}
