// The objects of the game's first scenes, as the engine would load them from the scene files (which are not in the
// repo): the ValraDex intro overlay (build index 0), the Preloader with its loading cover, which loads the Main scene,
// and Main with App and the managers under it. Inspector values are set the way the serializer does, field by name.
// Art the game loads by name is a blank placeholder with the components the code reads.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using JalreTro;
using ValraDex;

static class Scenes
{
    public const string Main = "Main";

    public static void Register()
    {
        RegisterPrefabs();
        EngineHost.RegisterScene("AlvitroIntro", BuildAlvitroIntro, 0);
        EngineHost.RegisterScene("Preloader", BuildPreloader, 1);
        EngineHost.RegisterScene(Main, BuildMain, 2);
    }

    // ---- build index 0: the SDK's overlay that plays the intro video while index 1 preloads ----
    static void BuildAlvitroIntro()
    {
        var root = Obj("AlvitroGlobal");
        root.tag = "alvitro";
        var video = Add<VideoPlayer>(root, "playOnAwake", false, "renderMode", VideoRenderMode.RenderTexture);
        video.clip = new VideoClip("AlvitroIntro_Landscape", 4.0);   // AlvitroGlobal plays its url instead (not shipped)
        Add<AudioSource>(root, "playOnAwake", false);
        var camera = Add<Camera>(Obj("Camera", root.transform), "orthographic", true, "depth", 100f);
        var canvas = Obj("ValraDexUI", root.transform, true);
        Add<Canvas>(canvas);
        var raw = Add<RawImage>(Obj("IntroVideo", canvas.transform, true));
        raw.gameObject.SetActive(false);
        var endImage = Add<Image>(Obj("EndOpImage", canvas.transform, true));
        endImage.gameObject.SetActive(false);
        var purchaseAll = Obj("AlvitroPurchaseAll", canvas.transform, true, typeof(Image), typeof(Button));
        purchaseAll.SetActive(false);
        Add<AlvitroGlobal>(root, "valraDexUIRoot", canvas, "_mIntroPlayer", video, "mainSceneNames", new[] { Main },
            "PurchaseAll", purchaseAll, "saveLog", false, "_mVideoRawImage", raw, "camera", camera,
            "endOpImage", endImage, "endOpSprite", null, "endOpSecondsTime", 0f);
    }

    // ---- build index 1: the loading cover that loads Main beside it; IntroState fades it out and unloads it ----
    static void BuildPreloader()
    {
        var root = Obj("Preloader");
        var cover = Obj("Cover", root.transform);
        Add<MeshRenderer>(Obj("Background", cover.transform));
        var logo = Obj("Logo", cover.transform);
        Add<MeshRenderer>(logo);
        Add<GlobalFader>(root, "m_Fader", cover.transform, "m_InitialyVisible", true, "m_Logo", new[] { logo });
        Add<LevelLoader>(root, "m_SceneName", Main);
    }

    // ---- Main: App and the managers ----
    static void BuildMain()
    {
        var app = Obj("App");
        Add<App>(app, "PlayMode", true, "Intro", true, "DynamicObjectsPool", true, "DefaultWorld", "Pandora",
            "AllWorldNames", new List<string> { "Pandora" }, "AllFree", false, "DisableAds", false, "SaveFileVersion", "1",
            "FrameControl", true, "ShowFps", false, "Services", true, "Vibration", true);
        var t = app.transform;

        Add<RegistryManager>(Obj("RegistryManager", t));   // its store must exist before StartManager.Start resets saves
        Add<StateManager>(Obj("StateManager", t));
        Add<StartManager>(Obj("StartManager", t));
        Add<BackManager>(Obj("BackManager", t));
        Add<InputProcess>(Obj("InputProcess", t));
        Add<AdvancedTime>(Obj("AdvancedTime", t));
        Add<FrameManager>(Obj("FrameManager", t));
        Add<LanguageManager>(Obj("LanguageManager", t));
        Add<GlobalLocksManager>(Obj("GlobalLocksManager", t));
        Add<PrefabsManager>(Obj("PrefabsManager", t));
        Add<GuiElementsManager>(Obj("GuiElementsManager", t));
        Add<GuiDialogsManager>(Obj("GuiDialogsManager", t));
        Add<RecordingManager>(Obj("RecordingManager", t), "m_MaxRecordingTime", 60f);
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", Obj("SelectorEdge", t).transform);
        Add<World>(Obj("World", t));
        Add<IngameAudio>(Obj("IngameAudio", t));
        Add<AnalyticsManager>(Obj("AnalyticsManager", t));
        Add<HintsManager>(Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        Add<AchievementManager>(Obj("AchievementManager", t));
        Add<OptimizationManager>(Obj("OptimizationManager", t));

        // A grid over the islands' area, in world units.
        var physics = Obj("PhysicsBroadphase", t);
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-100, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(300, 100, 0);
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 40, "DivisionsY", 15);

        var sound = ScriptableObject.CreateInstance<DataSoundManager>();
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", sound, "m_AudioShot", Prefab("AudioShot", typeof(AudioSource)));

        // The world camera (orthographic, as the ortho-size maths in CameraControllBase expects).
        var cameraControl = Obj("CameraControll", t);
        var worldCamera = Add<Camera>(Obj("Camera", cameraControl.transform), "orthographic", true, "orthographicSize", 10f);
        worldCamera.transform.localPosition = new Vector3(0, 0, -50);
        worldCamera.enabled = false;
        Add<CameraControll>(cameraControl, "m_Camera", worldCamera, "m_MoveSpeed", 1f, "m_SwitchSpeed", 1f,
            "m_ButtonsParent", Obj("Buttons", cameraControl.transform).transform,
            "m_MomentalAutoRefreshTransforms", new Transform[0], "m_ContinuesAutoRefreshTransforms", new Transform[0]);

        var worldRoot = Obj("GameWorldRoot", t);
        worldRoot.SetActive(false);
        Add<DestinationManager>(Obj("DestinationManager", t), "m_GameWorldRoot", worldRoot.transform,
            "m_GameWorldTransform", Obj("GameWorld", worldRoot.transform).transform, "m_FloorDynamicObjects", new Transform[0],
            "m_CharacterSelectPanel", Obj("CharacterSelectPanel", t).transform, "m_DraggingFolder", Obj("Dragging", t).transform);

        // The GUI: its camera, the canvas whose named children hold the GUI prefabs, services and the event system.
        var gui = Obj("Gui", t, true, typeof(Canvas), typeof(GraphicRaycaster));
        var guiCamera = Add<Camera>(Obj("GuiCamera", t), "orthographic", true, "depth", 10f);
        foreach (var n in new[] { "GrownUpsIcon", "BackPanel", "MapCleanPanel" }) Obj(n, gui.transform, true);
        var services = Obj("Services", t);
        var eventSystem = Obj("EventSystem", t, false, typeof(EventSystem), typeof(StandaloneInputModule));
        Add<GlobalDestinationManager>(Obj("GlobalDestinationManager", t), "m_EventSystem", eventSystem.GetComponent<EventSystem>(),
            "m_GuiCamera", guiCamera, "m_ObjectPool", Obj("ObjectPool", t), "m_Services", services.transform, "m_Gui", gui.transform);
        Add<GuiPrefabsManager>(Obj("GuiPrefabsManager", t), "m_IslandParent", Obj("Island", gui.transform, true).transform,
            "m_MapParent", Obj("Map", gui.transform, true).transform, "m_IntroParent", Obj("Intro", gui.transform, true).transform);

        // The exit dialog: closed until the back key asks for it.
        var back = Obj("BackWindow", gui.transform, true);
        var panel = Obj("Panel", back.transform, true);
        var close = Obj("Close", panel.transform, true, typeof(Image), typeof(Button), typeof(BackButton));
        var confirm = Obj("Confirm", panel.transform, true, typeof(Image), typeof(Button));
        panel.SetActive(false);
        Add<BackWindow>(back, "m_CloseButton", close.GetComponent<Button>(), "m_ConfirmButton", confirm.GetComponent<Button>(), "m_Panel", panel);

        // The scene fader in front of the GUI: opaque at start, the intro fades it out.
        var faderRoot = Obj("Fader", t);
        var cover = Obj("Cover", faderRoot.transform);
        Add<MeshRenderer>(cover);
        Add<Fader>(faderRoot, "m_Fader", cover.transform, "m_InitialyVisible", true, "m_Logo", new GameObject[0]);

        // The ads controller, a root that outlives scene loads: SDK init, banner, reward and their UI (hidden).
        var ads = Obj("JalreTroControl");
        var banner = Obj("BannerAd", ads.transform);
        Add<AlvitroBannerAd>(banner, "pAdPlacement", new AdPlacement { name = jalreTroType.BannerAD, placement_id = "banner" });
        var reward = Obj("RewardAd", ads.transform);
        Add<AlvitroRewardAd>(reward, "pAdPlacement", new AdPlacement { name = jalreTroType.RewardAD, placement_id = "reward" });
        var adsUi = Obj("AdsUI", ads.transform, true);
        Add<Canvas>(adsUi);
        GameObject Hidden(string n) { var g = Obj(n, adsUi.transform, true, typeof(Image)); g.SetActive(false); return g; }
        Add<JalreTroControl>(ads, "alvitroInitad", Add<JalreTroInit>(Obj("Init", ads.transform)), "alvitroBannerAd", banner,
            "alvitroRewardAd", reward, "alvitroOpenAd", Obj("OpenAd", ads.transform), "alvitroInterstitalAD", Obj("InterstitialAd", ads.transform),
            "NetworkErrorGo", Hidden("NetworkError"), "RewardAdUI", Hidden("RewardAdUI"), "BannerAdUI", Hidden("BannerAdUI"));
    }

    // ---- placeholders for the art the start loads by name ----
    static void RegisterPrefabs()
    {
        // The SDK's entry icons: one asset bundle each, as its config in streaming assets lists them.
        var config = AlvitroLoader.LoadEnterIconConfigWWW(AlvitroLoader.GetStreamingAssetFilePath("Alvitro", "alvitroEnterIconConfig", "json", true));
        foreach (var item in config.itemsList)
        {
            var bundle = new AssetBundle();
            bundle.Add(item.assetName, Prefab(item.assetName, typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator)));
            AssetBundle.Register(AlvitroLoader.GetStreamingAssetFilePath(item.filePath.android, item.fileName, item.fileFormat, false), bundle);
        }

        Resources.Register("AlvitroPurchaseAll/free", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));
        Resources.Register("AlvitroPurchaseAll/buy", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

        // The intro screen: an animated panel with the play button and its music.
        var intro = EngineHost.CreatePrefab("Intro_Prefab");
        intro.AddComponent<RectTransform>();
        var screen = Obj("Intro", intro.transform, true);
        var play = Obj("Play", screen.transform, true);
        var animator = screen.AddComponent<Animator>();
        screen.AddComponent<ValraDexIntro>();
        play.AddComponent<Image>(); play.AddComponent<Button>();
        var music = AudioClip.Create("IntroMusic", 44100 * 30, 1, 44100, false);
        Add<Intro>(intro, "m_Animator", animator, "m_Intro", screen, "m_PlayButton", play.GetComponent<Button>(), "m_IntroAudio", music);
        Resources.Register("LargeDataPrefabs/Intro_Prefab", intro);

        foreach (var n in new[] { "Map_Prefab", "GrownUpsIcon", "GrownUps", "BackPanel", "MapCleanPanel" })
        {
            var p = EngineHost.CreatePrefab(n);
            p.AddComponent<RectTransform>();
            Resources.Register("LargeDataPrefabs/" + n, p);
        }
    }

    // ---- helpers ----
    static GameObject Obj(string name, Transform parent = null, bool ui = false, params Type[] components)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    // Adds a component and sets its serialized fields (name, value pairs) before it wakes.
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static void Set(object target, string name, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, flags);
            if (f != null) { f.SetValue(target, value); return; }
            var p = t.GetProperty(name, flags);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
