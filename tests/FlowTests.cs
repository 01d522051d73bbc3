// J04 (intro, map and levels) and J05 (back button), and FlowScene: boots the game's scenes as the player builds them
// (player/Scenes.cs: the SDK overlay, Preloader, Main, the world scenes and Map), with the tests' helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Static helpers shared by the flow tests: Boot and the waits, input that reaches the game through
/// Input and EngineHost.Step, and forwards to the player's own scene-building code in Scenes.
/// </summary>
static class FlowScene
{
    /// <summary>
    /// Filled by the handler that Boot adds, one entry per message as "&lt;LogType&gt;:
    /// &lt;message&gt;". NoExceptions and the J05 exit-dialog checks search it.
    /// </summary>
    public static readonly List<string> Log = new List<string>();
    public static GameObject BoxPrefab => Scenes.BoxPrefab;

    /// <summary>Fresh engine; the first scene (the SDK overlay, which preloads Main) loads on the first Step.</summary>
    public static string Boot(bool intro = true, string data = null)
    {
        // TestHost.Boot gives a fresh data folder. A caller-supplied folder replaces
        // persistentDataPath, so files already written there are seen, and that folder is returned
        // instead of the fresh one.
        string fresh = TestHost.Boot();
        if (data != null) Application.SetPersistentDataPath(data);
        // Clearing both logs drops messages from any earlier boot in the same process, so the log
        // checks see only this run.
        Log.Clear();
        alvitroLog.cacheLogStack.Clear();
        // The LogType goes first, so an exception's entry begins with "Exception"; NoExceptions
        // depends on that prefix.
        Application.logMessageReceived += (m, s, t) => Log.Add(t + ": " + m);
        Scenes.Register(intro);
        // Only asks for scene 0. Nothing loads until the first EngineHost.Step, so OpenMap can
        // still write save files after Boot and before the game reads them.
        SceneManager.LoadScene(0);
        return data ?? fresh;
    }

    /// <summary>Boots and runs until the state is in a loaded world (without intro: the default world).</summary>
    public static string BootIntoWorld(string data = null)
    {
        data = Boot(false, data);
        // Boot(false) registers the scenes without the intro, so waiting for InWorld is enough.
        // The test fails if 600 frames pass first.
        Assert.True(StepUntil(() => InWorld()));
        return data;
    }

    /// <summary>
    /// Checks done before each frame and once more after the loop, and returns that last answer.
    /// With frames 0 nothing is stepped and only done is reported; the 600-frame default makes a
    /// stuck flow fail instead of hang.
    /// </summary>
    public static bool StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
        return done();
    }

    /// <summary>Playing in a loaded world (Unity's null check: instances of an earlier engine run count as gone).</summary>
    public static bool InWorld() => StateManager.Instance != null && StateManager.Instance.GetState() is GamePlayState
        && CameraControll.Instance != null && CameraControll.Instance.GetCamera().enabled;

    /// <summary>
    /// True when no entry since Boot starts with "Exception", that is, no message of
    /// LogType.Exception was logged.
    /// </summary>
    public static bool NoExceptions => !Log.Any(l => l.StartsWith("Exception"));

    // ---- pointer: a tap at a screen point, or on a world point through a camera, as the phone delivers it ----
    public static void Tap(Camera cam, Vector3 world) => Tap(cam.WorldToScreenPoint(world));

    /// <summary>
    /// Two Steps: a frame with the touch Began, then one with it Ended at the same point. The
    /// world-point overload first projects the point through the camera.
    /// </summary>
    public static void Tap(Vector2 p)
    {
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        Input.SetTouch(0, p, TouchPhase.Ended); EngineHost.Step();
    }

    /// <summary>A finger pressed over world point `from`, moved to where `to` is over ten frames, then lifted.</summary>
    public static void Drag(Camera cam, Vector3 from, Vector3 to)
    {
        // a and b are screen points. There are ten Moved frames at i/10 of the way, the last
        // exactly on b, then Ended on b: 12 Steps in all. For example, a (0,0) to b (100,0) moves
        // through 10, 20, ... 100.
        Vector2 a = cam.WorldToScreenPoint(from), b = cam.WorldToScreenPoint(to);
        Input.SetTouch(0, a, TouchPhase.Began); EngineHost.Step();
        for (int i = 1; i <= 10; i++) { Input.SetTouch(0, Vector2.Lerp(a, b, i / 10f), TouchPhase.Moved); EngineHost.Step(); }
        Input.SetTouch(0, b, TouchPhase.Ended); EngineHost.Step();
    }

    /// <summary>
    /// Escape is down for one frame and up for the next, so a caller's checks run after both Steps.
    /// </summary>
    public static void Back()
    {
        Input.SetKey(KeyCode.Escape, true); EngineHost.Step();
        Input.SetKey(KeyCode.Escape, false); EngineHost.Step();
    }

    // ---- building helpers: the player's ----
    public static GameObject Obj(string name, Transform parent = null, bool ui = false, params Type[] components) => Scenes.Obj(name, parent, ui, components);
    public static GameObject Prefab(string name, params Type[] components) => Scenes.Prefab(name, components);
    public static T Add<T>(GameObject go, params object[] fields) where T : Component => Scenes.Add<T>(go, fields);
    public static void Set(object target, string name, object value) => Scenes.Set(target, name, value);
}

/// <summary>
/// Each test boots a new engine through FlowScene and drives it only by taps, drags, Escape, clicks
/// and steps. It then checks state, loaded scenes, camera movers and the log.
/// </summary>
public class FlowTests
{
    /// <summary>
    /// Looked up on every use because the map camera instance comes and goes with scenes. MapMover
    /// gives null while there is no map, so StepUntil conditions can poll it early.
    /// </summary>
    static Camera MapCamera => MapCameraControll.Instance.GetCamera();
    static CameraMoverBase MapMover => MapCameraControll.Instance != null ? MapCameraControll.Instance.GetComponent<CameraMoverBase>() : null;
    /// <summary>
    /// Finds the child "Island&lt;i&gt;" of the map start component; Island(1), for example, looks
    /// for "Island1".
    /// </summary>
    static Transform Island(int i) => MapStartComponent.Instance.transform.Find("Island" + i);

    // From the intro to the map, as the player taps play (with the given saves on the phone); the map ends in the drag mover.
    static string OpenMap(params string[] saves)
    {
        string data = FlowScene.Boot();
        // Each key becomes "keychain-<key>.dat" in the data folder, holding a version "2" JSON.
        // They are written before the first Step, so they are on disk when the game starts.
        foreach (var key in saves) System.IO.File.WriteAllText(System.IO.Path.Combine(data, "keychain-" + key + ".dat"), "{\"Version\":\"2\"}");
        // Also waits for MapStartComponent, because the islands are found through it later.
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState && MapStartComponent.Instance != null));
        ExecuteEvents.Click(Intro.Instance.transform.Find("Intro/Play").gameObject);
        // The map takes free input once the drag mover is the camera's mover, so every helper
        // returns at that point.
        Assert.True(FlowScene.StepUntil(() => MapMover is MapCameraUserDragMover));
        return data;
    }

    // ... then into the first island's level.
    internal static void EnterLevel()
    {
        OpenMap();
        // Taps island 0's Level marker straight from the map, without zooming into the island
        // first.
        FlowScene.Tap(MapCamera, Island(0).Find("Level").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
    }

    [Fact]
    public void J04_IntroPlay_Map_IslandTap_LevelTap_LoadsTheWorld()
    {
        OpenMap();
        // Coming from the intro gives MapStateFromIntro; the J05 walk back from a level gets
        // MapStateFromGameplay instead.
        Assert.IsType<MapStateFromIntro>(StateManager.Instance.GetState());
        FlowScene.Tap(MapCamera, Island(1).position);
        // Checked right after the two-frame tap: the zoom-in mover is already in place before the
        // zoom runs.
        Assert.IsType<MapCameraIslandZoomInMover>(MapMover);
        // Waits for a field of view of exactly 38, so the zoom has to land on that value.
        Assert.True(FlowScene.StepUntil(() => MapCamera.fieldOfView == 38f));
        FlowScene.Tap(MapCamera, Island(0).Find("Level").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal("Pandora", World.Instance.GetWorld());
        Assert.True(SceneManager.GetSceneByName("Pandora").isLoaded);
        // A world entered from the map starts on floor 1, while BootIntoWorld (J11) starts on
        // floor 0.
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_ATapBesidePlay_OnTheIntro_ThrowsNothing_AndStaysOnTheIntro()
    {
        FlowScene.Boot();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState && MapStartComponent.Instance != null));
        FlowScene.Tap(new Vector2(300, 300));                                            // beside Play: the map's input
        Assert.True(FlowScene.NoExceptions);
        Assert.IsType<IntroState>(StateManager.Instance.GetState());
    }

    [Fact]
    public void J11_FloorButtons_InThePlayersWorld_TakeTheCameraUpAndDown()
    {
        FlowScene.BootIntoWorld();
        var cam = CameraControll.Instance.GetCamera();
        // Local lookups for the floor buttons under the world camera, at
        // "Buttons/GameButtons/Up/FloorUp" and ".../Down/FloorDown".
        Transform Button(string side) => cam.transform.Find("Buttons/GameButtons/" + side + "/Floor" + side);
        int Floor() => CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor();
        Assert.True(Floor() == 0 && Button("Up").gameObject.activeSelf && !Button("Down").gameObject.activeSelf);
        FlowScene.Tap(cam, Button("Up").position);
        // Floor 1 plus a CameraUserMover on the camera again means the camera move has ended.
        Assert.True(FlowScene.StepUntil(() => Floor() == 1 && CameraControll.Instance.GetComponent<CameraUserMover>() != null));
        Assert.Equal(50f, cam.transform.position.y, 0.01f);
        // On floor 1 the buttons have swapped: Up hidden, Down shown.
        Assert.True(!Button("Up").gameObject.activeSelf && Button("Down").gameObject.activeSelf);
        FlowScene.Tap(cam, Button("Down").position);
        Assert.True(FlowScene.StepUntil(() => Floor() == 0 && CameraControll.Instance.GetComponent<CameraUserMover>() != null));
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_LevelButtons_ShowTheLock_OnUnboughtAreas()
    {
        OpenMap();
        // "O" is the open sprite of a level marker and "O/L" its lock sprite. With no saves,
        // island 0 is open and island 1 is locked.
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
        // The drag starts at the screen centre and moves in fifths: for dx 60 the finger goes to
        // 12, 24, ... 60 pixels right.
        Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector3 start = MapCamera.transform.localPosition;
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        for (int i = 1; i <= 5; i++) { Input.SetTouch(0, p + new Vector2(dx, dy) * i / 5f, TouchPhase.Moved); EngineHost.Step(); }
        Input.SetTouch(0, p + new Vector2(dx, dy), TouchPhase.Ended); EngineHost.Step();
        // released is read right after the lift and glided after 0.3 s more. A positive dot
        // product means the glide keeps the drag's direction.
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
        // In ship mode, tapping an island sets the follow-ship mover rather than the zoom-in mover
        // of J04.
        Assert.IsType<MapCameraFollowShipMover>(MapMover);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal("Valley", World.Instance.GetWorld());
        // Main stays loaded next to the world scene that the ship reached.
        Assert.True(SceneManager.GetSceneByName("Valley").isLoaded && SceneManager.GetSceneByName("Main").isLoaded);
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.Equal(3f, CameraControll.Instance.GetLocalPosition().x);
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_Reload_WaitsForTheTip_ThenWipesEverySave_AndShowsTheCleanDialog()
    {
        // With these three save files on disk, the map shows its reload button.
        string data = OpenMap("Save_Pandora", "Save_Valley", "ProjectShare");
        Assert.True(GuiElementsManager.Instance.GetVisualState("MapReload"));
        MapLoader.Instance.OnReload();
        // One Step lets the reload panel open before its button is clicked.
        EngineHost.Step();
        var reload = MapLoader.Instance.reloadPanel.reload.gameObject;
        ExecuteEvents.Click(reload);
        // A click before any time has passed leaves every save. The same click after 1.1 s of run
        // time deletes them all.
        Assert.True(new SaveLoadRoutineBase().HasSaves());
        EngineHost.Run(1.1f);
        ExecuteEvents.Click(reload);
        Assert.False(new SaveLoadRoutineBase().HasSaves());
        // Checks the files themselves, not only HasSaves: no keychain file is left on disk.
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
        // The exit dialog is seen only as the "[AlvitroSDK] showExitDialog" log line; the state
        // stays on the intro.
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
        // Clicking the kid lock's "Panel/1" and then "Panel/2" opens grown-ups and closes the
        // lock.
        foreach (var d in "12") ExecuteEvents.Click(KidLock.Instance.transform.Find("Panel/" + d).gameObject);
        Assert.True(GrownUps.Instance.IsOpened() && !KidLock.Instance.IsOpened());
        FlowScene.Back();
        Assert.False(GrownUps.Instance.IsOpened());
        // The first Back only closed grown-ups. The exit dialog appears only on the next Back,
        // when nothing is open.
        Assert.DoesNotContain(FlowScene.Log, l => l.Contains("showExitDialog"));
        FlowScene.Back();
        Assert.Contains(FlowScene.Log, l => l.Contains("showExitDialog"));
    }

    [Fact]
    public void J05_Escape_WalksBack_FromTheWorld_ToTheMap_ToTheIntro()
    {
        EnterLevel();
        FlowScene.Back();
        // Back from the world goes to the map as MapStateFromGameplay and unloads the world scene.
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateFromGameplay && MapMover is MapCameraUserDragMover));
        Assert.False(SceneManager.GetSceneByName("Pandora").isLoaded);
        // Leaving the level has saved its progress as keychain-Save_Pandora.dat.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "keychain-Save_Pandora.dat")));
        MapCleanDialog.Instance.ShowDialog(true);
        FlowScene.Back();
        // With the clean dialog open, Back closes it and the map stays.
        Assert.False(MapCleanDialog.Instance.IsDialogOpened());
        FlowScene.Tap(MapCamera, Island(1).position);
        // The zoom is waited for but its result is not checked.
        FlowScene.StepUntil(() => MapCamera.fieldOfView == 38f);
        FlowScene.Back();
        // Back while zoomed in stays on the map and returns to the drag mover; only the Back after
        // that reaches the intro.
        Assert.IsType<MapStateFromGameplay>(StateManager.Instance.GetState());
        Assert.True(FlowScene.StepUntil(() => MapMover is MapCameraUserDragMover));
        FlowScene.Back();
        Assert.IsType<IntroState>(StateManager.Instance.GetState());
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J04_ZoomingOutMidFade_BringsTheIslandLabelsBack()
    {
        OpenMap();
        // A MapLabel built by hand under the map start, its text and shadow meshes set by field
        // name. Running 1 s lets it reach full alpha before the zoom.
        var label = FlowScene.Obj("Label", MapStartComponent.Instance.transform);
        var text = label.AddComponent<TextMesh>();
        FlowScene.Add<MapLabel>(label, "m_TextMesh", text, "m_ShadowMesh", FlowScene.Obj("Shadow", label.transform).AddComponent<TextMesh>());
        EngineHost.Run(1f);
        FlowScene.Tap(MapCamera, Island(1).position);          // zoom in: the labels fade out
        EngineHost.Run(0.4f);
        // 0.4 s into the fade, the alpha is strictly between 0 and 1.
        Assert.InRange(text.color.a, 0.01f, 0.99f);
        FlowScene.Back();                                       // zoom out before the fade ends: they fade back in
        EngineHost.Run(2f);
        // Two seconds after zooming out, the alpha is back to exactly 1.
        Assert.Equal(1f, text.color.a);
    }
}
