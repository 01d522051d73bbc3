// The objects of the game's scenes, as the engine would load them from the scene files (which are not in the repo):
// the ValraDex intro overlay (build index 0), the Preloader with its loading cover, which loads Main beside it, Main with
// App and the managers under it, the world scenes and the Map scene that MapLoader opens. Inspector values are set the
// way the serializer does, field by name, before the objects wake. Art the game loads by name is a blank placeholder
// with the components the code reads. The tests build the same scenes through Register (tests/FlowTests.cs, FlowScene).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using JalreTro;
using ValraDex;

public static class Scenes
{
    public const string Main = "Main";
    public static readonly string[] Worlds = { "Pandora", "Valley" };
    public static GameObject BoxPrefab, GiftPrefab;

    /// <summary>Registers the scenes and the art loaded by name; `intro` is App's Intro flag (off: straight into the
    /// default world).</summary>
    public static void Register(bool intro = true)
    {
        // The project's layer names: the gravity looks its ground up by them, DynamicObject's collision mask holds both (15, 31).
        LayerMask.SetLayerName(15, "Ground");
        LayerMask.SetLayerName(31, "GroundOffshore");
        RegisterPrefabs();
        EngineHost.RegisterScene("AlvitroIntro", BuildAlvitroIntro, 0);
        EngineHost.RegisterScene("Preloader", BuildPreloader, 1);
        EngineHost.RegisterScene(Main, () => BuildMain(intro), 2);
        foreach (var w in Worlds) EngineHost.RegisterScene(w, () => BuildWorld(w));
        EngineHost.RegisterScene("Map", BuildMap);
    }

    // ---- build index 0: the SDK's overlay that plays the intro video while index 1 preloads ----
    static void BuildAlvitroIntro()
    {
        var root = Obj("AlvitroGlobal");
        root.tag = "alvitro";
        var video = Add<VideoPlayer>(root, "playOnAwake", false, "renderMode", VideoRenderMode.RenderTexture);
        Add<AudioSource>(root, "playOnAwake", false);
        var camera = UiCamera("Camera", root.transform, 100f);
        // The SDK's canvas over the whole screen, drawn by its camera and touched through its raycaster.
        var ui = Obj("ValraDexUI", root.transform, true);
        TouchCanvas(ui, camera);
        ((RectTransform)ui.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var raw = Obj("IntroVideo", ui.transform, true, typeof(RawImage));
        raw.SetActive(false);
        var endImage = Obj("EndOpImage", ui.transform, true, typeof(Image));
        endImage.SetActive(false);
        var purchaseAll = Obj("AlvitroPurchaseAll", ui.transform, true, typeof(Image), typeof(Button));
        purchaseAll.SetActive(false);
        Add<AlvitroGlobal>(root, "valraDexUIRoot", ui, "_mIntroPlayer", video, "mainSceneNames", new[] { Main },
            "PurchaseAll", purchaseAll, "saveLog", false, "_mVideoRawImage", raw.GetComponent<RawImage>(), "camera", camera,
            "endOpImage", endImage.GetComponent<Image>(), "endOpSprite", null, "endOpSecondsTime", 0f);
    }

    // ---- build index 1: the loading cover that loads Main beside it; GlobalFader.FadeOutAndDestroy unloads it ----
    static void BuildPreloader()
    {
        var root = Obj("Preloader");
        var cover = Obj("Cover", root.transform);
        Obj("Background", cover.transform, false, typeof(MeshRenderer));
        var logo = Obj("Logo", cover.transform, false, typeof(MeshRenderer));
        Add<GlobalFader>(root, "m_Fader", cover.transform, "m_InitialyVisible", true, "m_Logo", new[] { logo });
        Add<LevelLoader>(root, "m_SceneName", Main);
    }

    // ---- Main: App and the managers under it ----
    static void BuildMain(bool intro)
    {
        var app = Obj("App");
        Add<App>(app, "PlayMode", true, "Intro", intro, "DynamicObjectsPool", true, "DefaultWorld", Worlds[0],
            "AllWorldNames", new List<string>(Worlds), "AllFree", false, "DisableAds", false, "SaveFileVersion", "2", "FrameControl", true, "Services", true, "Vibration", true);
        var t = app.transform;
        // The ad sequence before the locks: GlobalLocksManager's Awake reads its unlock time.
        Obj("AdsInitialize", t).AddComponent<AdsInitialize>();
        // The registry first: it opens its store in Start, and StartManager's Start may already wipe saves through it.
        foreach (var type in new[] { typeof(RegistryManager), typeof(StateManager), typeof(StartManager), typeof(BackManager), typeof(World),
            typeof(FrameManager), typeof(AdvancedTime), typeof(LanguageManager), typeof(GlobalLocksManager), typeof(GuiElementsManager),
            typeof(GuiDialogsManager), typeof(InputProcess), typeof(IngameAudio), typeof(AnalyticsManager),
            typeof(AchievementManager), typeof(OptimizationManager), typeof(PrefabsManager) })
            Obj(type.Name, t).AddComponent(type);
        foreach (var type in new[] { typeof(VibrateManager), typeof(PutosManager), typeof(LocksManager) }) Obj(type.Name, t).AddComponent(type);
        var particles = ScriptableObject.CreateInstance<DataParticleManager>();   // a placeholder effect for every type
        foreach (ParticleType p in Enum.GetValues(typeof(ParticleType))) particles.m_Particles.Add(new EffectData { m_EffectType = p, m_Prefab = Prefab(p.ToString(), typeof(ParticleSystem)) });
        Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", particles);
        Add<AmbienceManager>(Obj("AmbienceManager", t), "m_Volumes", new AmbienceRecord[0]);
        // One material slot per optimized material type, each with its material's placeholder in Resources.
        foreach (OptimizedSpriteMaterialType m in Enum.GetValues(typeof(OptimizedSpriteMaterialType)))
            Add<OptimizationManagerType>(Obj(m.ToString(), t.Find("OptimizationManager")), "m_Type", m);
        // The store modules the purchasing manager makes, with the products the area locks sell.
        GameObject Purchaser(Type module) { var p = Prefab(module.Name, module); Set(p.GetComponent(module), "m_AllPossibleKeys", new[] { "unlock_all_floors", "mountain_island", "forest_island", "dragon_creator" }); return p; }
        Add<PurchasingManager>(Obj("PurchasingManager", t), "m_AndroidPurchaser", Purchaser(typeof(UnityPurchasingModule)), "m_IosPurchaser", Purchaser(typeof(IosPurchasingModule)));
        Add<HintsManager>(Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", Obj("SelectorEdge", t).transform);
        Add<GlobalPrecacheManager>(Obj("GlobalPrecacheManager", t), "m_Sprites", new Sprite[0], "m_Textures", new Texture[0],
            "m_Prefabs", new GameObject[0], "m_DynamicObjects", new[] { BoxPrefab, GiftPrefab });
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", ScriptableObject.CreateInstance<DataSoundManager>(),
            "m_AudioShot", Prefab("AudioShot", typeof(AudioSource)));
        Add<CalendarLoader>(Obj("CalendarLoader", t), "m_Data", ScriptableObject.CreateInstance<CalendarData>());
        Add<RecordingManager>(Obj("RecordingManager", t), "m_PreviewWindowPrefab", RecordingWindowPrefab(), "m_PreviewWindowPrefabUI", RecordingWindowUIPrefab(),
            "m_StartRecordingAnimationPrefab", CountdownPrefab(), "m_MaxRecordingTime", 60f);

        // The GUI: a canvas over the whole screen drawn by the GUI camera (one world unit a pixel), with the named slots
        // the GUI prefabs go in; the services beside it and the event system (both turned on and off by the states).
        var guiCam = UiCamera("GuiCamera", t, 10f);
        var gui = Obj("Gui", t, true);
        Add<Canvas>(gui, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", guiCam);
        ((RectTransform)gui.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        foreach (var n in new[] { "GrownUpsIcon", "BackPanel", "MapCleanPanel", "Intro", "Map", "Calendar" }) Obj(n, gui.transform, true);
        TopLeft(gui.transform.Find("GrownUpsIcon").gameObject);
        var loading = Obj("Loading", gui.transform, true);
        loading.SetActive(false);
        Add<Loader>(Obj("Loader", t), "m_Root", loading);
        var services = Obj("Services", t);
        var eventSystem = Obj("EventSystem", t, false, typeof(EventSystem), typeof(StandaloneInputModule));
        Add<GlobalDestinationManager>(Obj("GlobalDestinationManager", t), "m_EventSystem", eventSystem.GetComponent<EventSystem>(),
            "m_GuiCamera", guiCam, "m_ObjectPool", Obj("ObjectPool", t), "m_Services", services.transform, "m_Gui", gui.transform);
        Add<GuiPrefabsManager>(Obj("GuiPrefabsManager", t), "m_IntroParent", gui.transform.Find("Intro"), "m_MapParent", gui.transform.Find("Map"),
            "m_IslandParent", Obj("Island", gui.transform, true).transform);

        // The exit dialog: closed until the back key asks for it.
        var back = Obj("BackWindow", gui.transform, true);
        var panel = Obj("Panel", back.transform, true);
        panel.SetActive(false);
        Add<BackWindow>(back, "m_CloseButton", Obj("Close", panel.transform, true, typeof(Image), typeof(Button), typeof(BackButton)).GetComponent<Button>(),
            "m_ConfirmButton", Obj("Confirm", panel.transform, true, typeof(Image), typeof(Button)).GetComponent<Button>(), "m_Panel", panel);

        // The arithmetic gate in front of the parents' content, beside its camera.
        // Its canvas, drawn by its camera over the GUI: the background (closes it) under the keypad, the texts above it.
        var gate = Obj("KidLockRoot", services.transform);
        var gateCamera = UiCamera("Camera", gate.transform, 20f);
        var kidLock = Obj("KidLock", gate.transform, true);
        TouchCanvas(kidLock, gateCamera);
        Place(Path(kidLock, "Panel/BackgroundBack"), 0, 0, Screen.width, Screen.height);
        for (int i = 1; i <= 9; i++) Place(Path(kidLock, "Panel/" + i, typeof(Image), typeof(Button)), 200 * ((i - 1) % 3 - 1), 50 - 200 * ((i - 1) / 3), 160, 160);
        foreach (var p in new[] { "Panel/QuestionText", "Panel/AnswerText" }) Place(Path(kidLock, p, typeof(Text)), 0, p.EndsWith("QuestionText") ? 380 : 250, 600, 100);
        foreach (var p in new[] { "Panel/BackgroundBack", "Panel/Back" }) Path(kidLock, p, typeof(Image), typeof(Button));
        TopLeft(Path(kidLock, "Panel/Back"));
        Add<KidLock>(kidLock, "m_Questions", new[] { "3 x 4" }, "m_Answers", new[] { "12" }, "m_DeniedAnimation", kidLock.AddComponent<Animation>());

        // The scene fader in front of the GUI: opaque at start with the intro, which fades it out (GamePlayState.GuiCameraMethod).
        var fader = Obj("Fader", t);
        Add<Fader>(fader, "m_Fader", Obj("Cover", fader.transform, false, typeof(MeshRenderer)).transform, "m_InitialyVisible", intro, "m_Logo", new GameObject[0]);

        // The ads controller, a root that outlives scene loads: SDK init, banner, reward, app-open ad and their UI (hidden).
        var ads = Obj("JalreTroControl");
        var banner = Obj("BannerAd", ads.transform);
        Add<AlvitroBannerAd>(banner, "pAdPlacement", new AdPlacement { name = jalreTroType.BannerAD, placement_id = "banner" });
        var reward = Obj("RewardAd", ads.transform);
        Add<AlvitroRewardAd>(reward, "pAdPlacement", new AdPlacement { name = jalreTroType.RewardAD, placement_id = "reward" });
        var adsUi = Obj("AdsUI", ads.transform, true, typeof(Canvas));
        GameObject Hidden(string n) { var g = Obj(n, adsUi.transform, true, typeof(Image)); g.SetActive(false); return g; }
        Add<JalreTroControl>(ads, "alvitroInitad", Add<JalreTroInit>(Obj("Init", ads.transform)), "alvitroBannerAd", banner,
            "alvitroRewardAd", reward, "alvitroOpenAd", Obj("OpenAd", ads.transform, false, typeof(AlvitroNativeAD)),
            "alvitroInterstitalAD", Add<AlvitroInterstitalAD>(Obj("InterstitialAd", ads.transform), "pAdPlacement", new AdPlacement { name = jalreTroType.InterstitalAD, placement_id = "interstitial" }).gameObject,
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
        // Each floor (the camera's floor rects, 40 apart) holds its ground, a strip on the Ground layer, and its dynamic objects.
        var floors = new[] { Obj("Floor0", world).transform, Obj("Floor1", world).transform };
        var dynamic = new Transform[floors.Length];
        for (int i = 0; i < floors.Length; i++)
        {
            var ground = Obj("Ground", floors[i]);
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.transform.position = new Vector3(0, 40 * i, 0);
            Add<PolygonCollider2D>(ground, "points", new[] { new Vector2(-50, 0), new Vector2(50, 0), new Vector2(50, 1), new Vector2(-50, 1) });
            dynamic[i] = Obj("Dynamic", floors[i]).transform;
        }
        Add<DestinationManager>(Obj("DestinationManager", root), "m_GameWorldRoot", world, "m_GameWorldTransform", world, "m_Ship", ship.GetComponent<ShipMoving>(),
            "m_FloorDynamicObjects", dynamic, "m_DraggingFolder", Add<DragObjectsSorter>(Obj("Dragging", root)).transform);
        Add<FloorsManager>(Obj("FloorsManager", root), "m_FloorTransforms", floors,
            "m_MidFloorTransforms", new[] { Obj("Mid0", world).transform });
        // The world camera (orthographic, as the ortho-size maths in CameraControllBase expects).
        var cc = Obj("CameraControll", root);
        var cam = Add<Camera>(Obj("Camera", cc.transform), "orthographic", true, "orthographicSize", 10f, "enabled", false);
        cam.transform.localPosition = new Vector3(0, 0, -50);
        // The camera's buttons ride with it on the world's plane; their bodies follow it at each touch.
        var camButtons = Obj("Buttons", cam.transform).transform;
        camButtons.localPosition = new Vector3(0, 0, 50);
        Add<CameraFloorer>(cc, "m_FloorRects", new List<Rect> { new Rect(-50, 0, 100, 30), new Rect(-50, 40, 100, 30) });
        Add<CameraControll>(cc, "m_Camera", cam, "m_MoveSpeed", 1f, "m_ButtonsParent", camButtons,
            "m_MomentalAutoRefreshTransforms", new[] { camButtons }, "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        cc.AddComponent<CameraUserMover>();
        var reg = Obj("RegisterManager", root);
        foreach (var type in new[] { typeof(DynamicObjectsRegistrator), typeof(StaticObjectsRegistrator), typeof(AllObjectsRegistrator),
            typeof(ElevatorsRegistrator), typeof(DragObjectsRegistrator), typeof(InGameCharactersRegistrator), typeof(ZetArrangerRegistrator),
            typeof(SnakeDragonRegistrator), typeof(SnakeDragonLairRegistrator), typeof(RegisterManager), typeof(ColorDragonLogic) })
            reg.AddComponent(type);
        Add<MusicBandLogic>(reg, "m_MinDistanceForDance", 4f);
        Add<SnakeFluteLogic>(reg, "m_MinDistanceForFlute", 3f);
        Obj("PhysicsButtons", root, false, typeof(PhysicsButtons));
        Add<TopsManager>(Obj("TopsManager", root), "m_Tops", new GameObject[0]);
        Obj("AlvitroBannerShow", root, false, typeof(AlvitroBannerShow));   // the banner while the world is there
        Add<AutoDestroyObjectsManager>(Obj("AutoDestroyObjectsManager", root), "m_ObjectCountOnFloor", 20, "m_MinObjectIdleTime", 5f);
        Add<ProjectPrecacheManager>(Obj("ProjectPrecacheManager", root), "m_Sprites", new Sprite[0], "m_Textures", new Texture[0],
            "m_Prefabs", new GameObject[0], "m_DynamicObjects", new GameObject[0]);
        Add<ProjectShareSaveManager>(Obj("ProjectShareSaveManager", root), "m_DestinationTransform", Obj("Shared", world).transform);
        if (name == Worlds[1]) BuildAreaLock(world.Find("Floor1"));
        // A grid over the island's area, in world units.
        var physics = Obj("PhysicsBroadphase", root);
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-100, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(100, 100, 0);
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 20, "DivisionsY", 15);
        var selection = Obj("CharacterSelection", root);
        selection.AddComponent<TweenPositionY_NoOrder>();
        Add<CharacterSelection>(selection, "m_DynamicRows", new DynamicCharSelectionBG[0]);
        // The floor buttons in the view's lower right corner: a 2x2 square each, up above down.
        var buttons = Obj("GameButtons", camButtons);
        buttons.transform.localPosition = new Vector3(19, -8, 0);
        PhysicsBody Body(string side, Type button)
        {
            return ClickSquare(Obj("Floor" + side, Obj(side, buttons.transform).transform, false, button), new Vector2(2, 2));
        }
        var upPB = Body("Up", typeof(FloorUpButton));
        var downPB = Body("Down", typeof(FloorDownButton));
        Add<GameButtonsAnimator>(buttons, "m_Selection", Obj("Selection", buttons.transform).transform, "m_Up", buttons.transform.Find("Up"),
            "m_Down", buttons.transform.Find("Down"), "m_UpPB", upPB, "m_DownPB", downPB);
        // The recording button at the top right: Idle (hold to record, its fill rising) and Recording (the time; a tap stops).
        var record = Obj("RecordButton", camButtons);
        record.transform.localPosition = new Vector3(19, 7, 0);
        var idle = Obj("Idle", record.transform);
        Add<PhysicsButton>(idle, "m_BodyType", PhysicsBodyType.Click, "m_Root", record, "m_Radius", 1f);
        Obj("Fill", idle.transform, false, typeof(MeshRenderer));
        var recording = Obj("Recording", record.transform);
        Add<PhysicsButtonCapsule>(recording, "m_BodyType", PhysicsBodyType.Click, "m_Root", record, "m_Radius", 1f);
        Obj("Text", recording.transform, false, typeof(TextMesh));
        Obj("Progress", recording.transform, false, typeof(MeshRenderer));
        recording.SetActive(false);
        record.AddComponent<RecordingButtonGame>();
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
        rig.AddComponent<MapCameraIntroMover>();   // the intro framing, until Play moves it on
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

    // ---- the area lock that the map shows on Valley (area "E"), on the floor its level opens: LockLoader.Awake maps the key
    // unlock_all_floors to that area. Its lock prefab (inactive until the loader shows it) covers the floor with a blocker and
    // holds the purchase buttons in front of it; the SDK's lock controller beside the loader has no locks of its own. ----
    static void BuildAreaLock(Transform floor)
    {
        var prefab = Prefab("FloorLock");
        prefab.SetActive(false);
        var background = Obj("Background", prefab.transform, false, typeof(SpriteRenderer));
        var blocker = Obj("Blocker", prefab.transform);
        Add<PhysicsPolygon>(blocker, "m_BodyType", PhysicsBodyType.InteractionBlock, "m_Collider", Add<BoxCollider2D>(blocker, "size", new Vector2(100, 30)));
        var dialog = Obj("Dialog", prefab.transform);
        dialog.transform.localPosition = new Vector3(0, -5, -1);
        var normal = Obj("Normal", dialog.transform);
        var floorLock = Add<FloorLockType>(prefab, "m_Background", background.GetComponent<SpriteRenderer>(), "m_BackgroundAlphaRamp", 0.8f,
            "m_Blockers", new[] { blocker.GetComponent<PhysicsBody>() }, "m_Dialog", dialog.transform, "m_DialogBodies", new PhysicsBody[0],
            "m_NormalObjects", new[] { normal }, "m_NoPurchaseObject", Obj("NoBuy", dialog.transform));
        foreach (var (n, command, x) in new[] { ("Buy", "BuyLocal", -3f), ("WatchAds", "WatchAds", 3f) })
        {
            var button = Obj(n, normal.transform);
            button.transform.localPosition = new Vector3(x, 0, 0);
            ClickSquare(button, new Vector2(4, 2));
            Add<PurchaseButton>(button, "m_Lock", floorLock, "m_Command", command);
        }
        var area = Obj("AreaLock", floor);
        area.transform.position = new Vector3(0, 55, 0);
        Add<LockLoader>(area, "m_MainKey", "unlock_all_floors", "m_OtherKeys", new List<string>(), "m_PrefabNoAds", prefab,
            "alvitroFloorLockController", Add<AlvitroFloorLockController>(area, "floorLocks", new GameObject[0], "alvitroIAPAreaID", "E"));
    }

    // ---- placeholders for the art the game loads by name ----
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
        foreach (var n in new[] { "free", "buy" })
            Resources.Register("AlvitroPurchaseAll/" + n, Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

        // The dynamic objects the game saves and loads by name; the box can be picked up (a 1x1 Click square).
        BoxPrefab = Prefab("Box", typeof(StandardDynamicBehaviourModel));
        Obj("Slot", BoxPrefab.transform);
        Add<DynamicObject>(BoxPrefab, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        BoxPrefab.AddComponent<CompositorObjectcolor>();
        BoxPrefab.AddComponent<DynamicPosition>();
        ClickSquare(BoxPrefab, Vector2.one);
        GiftPrefab = Prefab("Gift", typeof(DynamicObject));

        // The intro screen: an animated panel with its music and the play button in the middle of the screen.
        var intro = Prefab("Intro_Prefab", typeof(RectTransform));
        var screen = Obj("Intro", intro.transform, true, typeof(ValraDexIntro));
        var play = Obj("Play", screen.transform, true, typeof(Image), typeof(Button));
        ((RectTransform)play.transform).sizeDelta = new Vector2(400, 200);
        Add<Intro>(intro, "m_Animator", screen.AddComponent<Animator>(), "m_Intro", screen, "m_PlayButton", play.GetComponent<Button>(),
            "m_IntroAudio", AudioClip.Create("IntroMusic", 44100 * 30, 1, 44100, false));
        Resources.Register("LargeDataPrefabs/Intro_Prefab", intro);

        // The map's GUI, which loads the Map scene, with its reload dialog (closed).
        var map = Prefab("Map_Prefab", typeof(RectTransform));
        var reload = Obj("ReloadPanel", map.transform, true, typeof(AudioSource));
        Add<ReloadPanel>(reload, "close", Obj("Close", reload.transform, true, typeof(Image), typeof(Button)).GetComponent<Button>(),
            "reload", Obj("Reload", reload.transform, true, typeof(Image), typeof(Button)).GetComponent<Button>(), "audioClip", AudioClip.Create("Tip", 44100, 1, 44100, false));
        Add<MapLoader>(map, "reloadPanel", reload.GetComponent<ReloadPanel>(), "m_OceanAudio", AudioClip.Create("Ocean", 44100, 1, 44100, false));
        Resources.Register("LargeDataPrefabs/Map_Prefab", map);

        var clean = Prefab("MapCleanPanel", typeof(RectTransform));
        var cleanPanel = Obj("Panel", clean.transform, true);
        cleanPanel.SetActive(false);
        Add<MapCleanDialog>(clean, "m_Panel", cleanPanel, "m_Animation", cleanPanel.AddComponent<Animation>());
        Resources.Register("LargeDataPrefabs/MapCleanPanel", clean);

        // The gift calendar (the shipped AdditionalsByDate names it): its window, hidden below the screen, with no boxes.
        var calendar = Prefab("Calendar_Prefab", typeof(RectTransform), typeof(CalendarItemAnimationHandler));
        Add<Calendar>(calendar, "m_WindowTransform", Obj("Window", calendar.transform, true).transform, "m_HiddenPos", new Vector3(0, -2000, 0), "m_VisiblePos", Vector3.zero);
        Resources.Register("LargeDataPrefabs/Calendar_Prefab", calendar);

        // The grown-ups icon: its button calls OpenGrownUps, as set in the inspector.
        var grownUpsIcon = Prefab("GrownUpsIcon", typeof(RectTransform), typeof(GrownUpsIcon), typeof(Image), typeof(Button));
        grownUpsIcon.GetComponent<Button>().onClick.AddPersistentListener(grownUpsIcon.GetComponent<GrownUpsIcon>(), "OpenGrownUps");
        Resources.Register("LargeDataPrefabs/GrownUpsIcon", grownUpsIcon);
        foreach (OptimizedSpriteMaterialType m in Enum.GetValues(typeof(OptimizedSpriteMaterialType)))
            Resources.Register("OptimizationMaterials/" + m, Prefab(m.ToString(), typeof(SpriteRenderer)));
        Resources.Register("LargeDataPrefabs/BackPanel", Prefab("BackPanel", typeof(RectTransform)));
        Resources.Register("LargeDataPrefabs/GrownUps", GrownUpsPrefab());
    }

    // The parents' panel, laid out as GrownUps looks its parts up.
    static GameObject GrownUpsPrefab()
    {
        var g = Prefab("GrownUps", typeof(RectTransform));
        var camera = UiCamera("Camera", g.transform, 20f);
        var panel = Path(g, "UI/Panel");
        TouchCanvas(panel.transform.parent.gameObject, camera);
        TopLeft(Path(panel, "Back", typeof(Image), typeof(Button)));
        var slide = Path(panel, "Scroll View/SlideContent", typeof(RectTransform));
        foreach (var p in new[] { "Facebook/ButtonFacebook", "Instagram/ButtonInstagram", "Footer/Footer", "Settings/ButtonRestorePurchases" })
            Path(slide, p, typeof(Image), typeof(Button));
        foreach (var p in new[] { "Settings/ButtonMusicToggle", "Settings/ButtonCameraToggle" }) Path(slide, p, typeof(Image), typeof(Button), typeof(Animator));
        // Where they sit: the links in the top row, the settings in the middle, the footer at the bottom.
        foreach (var (p, x, y) in new[] { ("Facebook/ButtonFacebook", -300, 250), ("Instagram/ButtonInstagram", 300, 250), ("Settings/ButtonMusicToggle", -300, 0),
            ("Settings/ButtonCameraToggle", 300, 0), ("Footer/Footer", 0, -300) })
            Place(slide.transform.Find(p).gameObject, x, y, 240, 120);
        foreach (Transform c in slide.transform) c.gameObject.AddComponent<RectTransform>();
        g.AddComponent<GrownUps>();
        return g;
    }

    // The recorder's art: the 3-2-1 countdown played before a capture, and the preview windows in the world (a frame
    // around the screenshot, which plays it, with save and close buttons) and in the GUI (the screenshot on an Image).
    static GameObject CountdownPrefab()
    {
        var g = Prefab("Countdown");
        var anim = Obj("Parent", g.transform).AddComponent<Animation>();
        anim.AddClip(new AnimationClip("3-2-1", 3f), "3-2-1");
        Add<Animation>(anim.gameObject, "clip", anim.GetClip("3-2-1"), "playAutomatically", false);
        return g;
    }

    static GameObject RecordingWindowPrefab()
    {
        var g = Prefab("RecordingWindow");
        GameObject Push(string n, Type button, float radius)
        {
            var b = Obj(n, g.transform, false, button);
            Add<PhysicsButton>(Obj("Body", b.transform), "m_BodyType", PhysicsBodyType.Click, "m_Root", b, "m_Radius", radius);
            return b;
        }
        var shot = Push("ScreenShot", typeof(RecordingPreviewButton), 0.5f);
        shot.AddComponent<MeshFilter>(); shot.AddComponent<MeshRenderer>();
        var save = Push("Save", typeof(RecordingSaveButton), 0.3f);
        var saved = Obj("Saved", g.transform, false, typeof(Animation));
        saved.SetActive(false);
        Add<RecordingWindow>(g, "m_ScreenShot", shot, "m_Frame", Add<SpriteRenderer>(Obj("Frame", g.transform), "drawMode", SpriteDrawMode.Sliced, "size", new Vector2(2, 2)),
            "m_SaveButton", save.transform, "m_CloseButton", Push("Close", typeof(RecordingCloseButton), 0.3f).transform,
            "m_ObjectsToHideOnAnimation", new[] { save }, "m_SaveAnimation", saved.GetComponent<Animation>());
        return g;
    }

    static GameObject RecordingWindowUIPrefab()
    {
        var g = Prefab("RecordingWindowUI", typeof(RectTransform));
        var image = Obj("ScreenShot", g.transform, true, typeof(Image)).GetComponent<Image>();
        image.rectTransform.sizeDelta = new Vector2(0, 540);
        Add<RecordingWindowGUI>(g, "m_ScreenShot", image, "m_ObjectsToHideOnAnimation", new GameObject[0], "m_SaveAnimation", g.AddComponent<Animation>());
        return g;
    }

    // ---- helpers ----
    public static GameObject Obj(string name, Transform parent = null, bool ui = false, params Type[] components)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    // The object at a path of names under root, made (as UI objects) where missing.
    static GameObject Path(GameObject root, string path, params Type[] components)
    {
        var t = root.transform;
        foreach (var part in path.Split('/')) t = t.Find(part) ?? Obj(part, t, true).transform;
        foreach (var c in components) if (t.GetComponent(c) == null) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    // A camera for a canvas over the whole screen (one world unit a pixel), drawn at depth.
    static Camera UiCamera(string name, Transform parent, float depth)
    {
        var cam = Add<Camera>(Obj(name, parent), "orthographic", true, "orthographicSize", Screen.height / 2f, "depth", depth, "cullingMask", 1 << 5);
        cam.transform.localPosition = new Vector3(0, 0, -100);
        return cam;
    }

    // A canvas drawn by cam that touches reach through its raycaster.
    static void TouchCanvas(GameObject go, Camera cam)
    {
        Add<Canvas>(go, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", cam);
        go.AddComponent<GraphicRaycaster>();
    }

    // The clickable body of root: a "Click" child with a box of that size.
    static PhysicsPolygon ClickSquare(GameObject root, Vector2 size)
    {
        var click = Obj("Click", root.transform);
        return Add<PhysicsPolygon>(click, "m_BodyType", PhysicsBodyType.Click, "m_Root", root, "m_Collider", Add<BoxCollider2D>(click, "size", size));
    }

    // The top left corner of the screen, where the grown-ups icon and the back buttons over it sit.
    static GameObject TopLeft(GameObject go) => Place(go, 120 - Screen.width / 2f, Screen.height / 2f - 120, 160, 160);

    // A UI object's rect: its centre at x, y in its parent's, w by h pixels.
    static GameObject Place(GameObject go, float x, float y, float w, float h)
    {
        var r = (RectTransform)go.transform;
        r.localPosition = new Vector3(x, y, 0);
        r.sizeDelta = new Vector2(w, h);
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Adds a component (or takes the one there) and sets its serialized fields (name, value pairs) before it wakes.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static void Set(object target, string name, object value)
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
